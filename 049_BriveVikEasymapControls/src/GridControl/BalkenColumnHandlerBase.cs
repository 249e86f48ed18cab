/*
 * Grid column handler that renders numeric cell values as horizontal bars. Update scans the
 * column's scrollable rows to collect MinValue and MaxValue, and OnDrawCell then scales each
 * cell's value against that range through the static DrawBalken. Subclasses choose through
 * DrawContent whether the formatted value is painted over the bar. Update has to run before
 * drawing, or bars are scaled against stale or zero bounds.
 */
using System;
using C1.Win.C1FlexGrid;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using P = System.Drawing;

namespace BriveVik.Easymap.Controls.GridControl
{
	public abstract class BalkenColumnHandlerBase : TextColumnHandlerBase
	{
		/// <summary>
		/// Both restart at zero in Update, so the range always includes zero: all-positive data
		/// gives MinValue 0, and all-negative data gives MaxValue 0.
		/// </summary>
		public double MinValue;
		public double MaxValue;

		protected abstract bool DrawContent { get; }

		public BalkenColumnHandlerBase()
		{
		}

		#region GetTypeActions

		public override string ToString()
		{
			return GridControl_Resources.BalkenMitDaten;
		}

		/// <summary>
		/// The width depends only on the caption measured in the header font, with a minimum of 50
		/// pixels, plus AutoSizeExtraWidth; cell values and fast are not used.
		/// </summary>
		public override void AutoSizeColumn(bool fast)
		{
			C1.Win.C1FlexGrid.Column gridCol = m_GridCol.FlexGridColumn;
			P.SizeF size = P.SizeF.Empty;

			using (P.Graphics g = m_GridCol.FlexGrid.CreateGraphics())
			{
				size = g.MeasureString(gridCol.Caption, gridCol.StyleFixedDisplay.Font);
			}
			if (size.Width < 50)
				size.Width = 50;

			size.Width += (float)AutoSizeExtraWidth;

			gridCol.Width = (int)size.Width;
		}

		public override void Attach(GridColumn col)
		{
			base.Attach(col);
			col.FlexGridColumn.ComboList = "";
		}

		#endregion

		public override void Update()
		{
			base.Update();

			double value = 0;
			MinValue = 0;
			MaxValue = 0;

			object val = null;
			// Fixed and frozen rows are skipped, so header rows never count toward the range.
			for (int i = m_GridCol.FlexGrid.Rows.Fixed + m_GridCol.FlexGrid.Rows.Frozen; i < m_GridCol.FlexGrid.Rows.Count; i++)
			{
				val = m_GridCol.FlexGrid.GetData(i, m_GridCol.FlexGridColumn.Index);
				if (val != null && val != DBNull.Value)
				{
					// Non-primitive values such as decimal or string are parsed from their text,
					// and those that fail to parse are left out of the range.
					if (!val.GetType().IsPrimitive)
					{
						if (!double.TryParse(val.ToString(), out value)) continue;
					}
					else
						value = Convert.ToDouble(val);

					if (value < MinValue)
						MinValue = value;
					if (value > MaxValue)
						MaxValue = value;
				}
			}
		}

		protected override void OnDrawCell(object sender, GetValueEventArgs val, OwnerDrawCellEventArgs e)
		{
			SetOwnerDrawCellDefaults(e);

			if (UseTypeConverter)
				e.Text = GetDisplayText(e.Col, e.Row);
			else if (val.Value is string && ((string)val.Value).Length > 1024)
				val.Value = ((string)val.Value).Substring(0, 1024);

			if (val.Value == null || val.Value == DBNull.Value)
				return;

			// Background and border are drawn first so that the bar covers them and the text, if
			// any, covers the bar.
			e.DrawCell(DrawCellFlags.Background | DrawCellFlags.Border);
			// Any exception while drawing the bar is swallowed, so the content step below still
			// runs.
			try
			{
				IGraphics g = e.Graphics.FromGDI();

				double value;
				if (!val.Value.GetType().IsPrimitive)
				{
					if (double.TryParse(val.Value.ToString(), out value))
						DrawBalken(g, e.Style.ForeColor.FromGDI(), e.Style.BackColor.FromGDI(), e.Bounds.FromGDI(), value, MinValue, MaxValue);
				}
				else
				{
					value = Convert.ToDouble(val.Value);
					DrawBalken(g, e.Style.ForeColor.FromGDI(), e.Style.BackColor.FromGDI(), e.Bounds.FromGDI(), value, MinValue, MaxValue);
				}
			}
			catch
			{ }

			if (DrawContent)
				e.DrawCell(DrawCellFlags.Content);
		}

		/// <summary>
		/// Example: with minValue -10 and maxValue 30, a 104-wide cell shrinks to 100 and the zero
		/// line lies at 100*10/40 = 25. A value of 20 shifts to 30, giving x = 75 and a blue bar
		/// from 25 to 75. A value of -5 shifts to 5, giving x = 12.5 and a red bar from 12.5 to 25.
		/// </summary>
		public static void DrawBalken(IGraphics g, Color foreColor, Color backColor, Rectangle rect, double value, double minValue, double maxValue)
		{
			Pen pen = new Pen(foreColor);
			rect.Inflate(-2, -2);

			double width = maxValue - minValue;
			// Equal min and max draw nothing, which also avoids dividing by zero below.
			if (width == 0)
				return;

			//Was passiert hier? Null-Linie wird für den Balken verschoben
			double nulllinie = 0;
			if (minValue < 0)
				nulllinie = Math.Abs(minValue);
			if (maxValue < 0)
				nulllinie = width;

			//Mit welchem Wert ist d Breite des positiven Bereichs des Balkens? Aufgrund der Nulllinienverschiebung mit einem Versatz von ggf + x.
			double cutX = rect.Width * nulllinie / width;
			if (double.IsNaN(cutX))
				cutX = 0d;

			value = value - minValue;
			//mit welchem Versatz
			double x = rect.Width * value / width; // Transformierte Wertposition

			// Both sides are shifted by minValue, so this tests whether the original value is at
			// or above zero.
			if (value >= nulllinie)
			{
				//blau
				RectangleF r = new RectangleF(rect.X + (float)cutX, rect.Y, (float)x - (float)cutX, rect.Height - 1);
				if (r.Width != 0 && r.Height != 0)
				{
					Brush br = new LinearGradientBrush(r, Color.CornflowerBlue, backColor, LinearGradientMode.Horizontal);
					g.FillRectangle(br, r);
					g.DrawRectangle(Pens.CornflowerBlue, r.Left, r.Top, r.Width, r.Height);
				}
			}
			else
			{
				//rot
				RectangleF r = new RectangleF((float)(rect.X + x), rect.Y, (float)(cutX - x), rect.Height - 1);
				if (r.Width != 0 && r.Height != 0)
				{
					Brush br = new LinearGradientBrush(r, backColor, Color.OrangeRed, LinearGradientMode.Horizontal);
					g.FillRectangle(br, r);
					g.DrawRectangle(Pens.OrangeRed, r.Left, r.Top, r.Width, r.Height);
				}
			}

			// die Null-Linie zeichnen
			if (cutX != 0 && cutX < rect.Width)
				g.DrawLine(pen, rect.X + (float)cutX, rect.Y, rect.X + (float)cutX, rect.Bottom);
		}
	}
}
