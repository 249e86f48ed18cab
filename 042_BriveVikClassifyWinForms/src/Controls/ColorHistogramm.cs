/*
 * Paints a vertical color strip for a Klassifizierung. It samples values evenly from MinimumValue
 * to MaximumValue, asks the classification which Werteklasse each value falls into, and fills one
 * horizontal band per sample with that class's brush; three labels show the minimum, midpoint and
 * maximum. Each setter for Klassifizierung, Daten and the bounds invalidates the panel, and the
 * Changed event of the assigned classification does the same. Dispose clears Klassifizierung so
 * that the event handler is detached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.Containers;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;

namespace BriveVik.Classify.WinForms.Controls
{
	public partial class ColorHistogramm : UserControl
	{
		Klassifizierung m_klassifizierung;
		IEnumerable m_daten;
		IComparable m_min, m_max;
		/// <summary>
		/// Re-entrancy counter: it is above zero only while a double-click is being forwarded.
		/// </summary>
		int m_nInMouseDoubleClick = 0;

		public ColorHistogramm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Going through the property unsubscribes from Changed, so the classification's event
			// no longer references this control.
			Klassifizierung = null;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public Klassifizierung Klassifizierung
		{
			get
			{
				return m_klassifizierung;
			}
			set
			{
				// The handler is detached from the old instance before it is replaced, so
				// assigning the same instance again still leaves exactly one subscription.
				if (m_klassifizierung != null)
					m_klassifizierung.Changed -= m_klassifizierung_Changed;

				m_klassifizierung = value;

				if (m_klassifizierung != null)
					m_klassifizierung.Changed += m_klassifizierung_Changed;
				SetLabelMitte();
				this.Refresh();
			}
		}

		public TypeConverter ValuesConverter
		{
			get;
			set;
		}

		void m_klassifizierung_Changed(Klassifizierung sender)
		{
			panel1.Invalidate();
		}

		public IEnumerable Daten
		{
			get
			{
				return m_daten;
			}
			set
			{
				m_daten = value;
				panel1.Invalidate();
			}
		}

		/// <summary>
		/// A converter that can produce strings takes precedence; otherwise ToString is used, and
		/// null gives an empty string.
		/// </summary>
		string FormatValue(object c)
		{
			if (ValuesConverter != null && ValuesConverter.CanConvertTo(typeof(String)))
				return ValuesConverter.ConvertToString(c);
			else
				if (c != null)
					return c.ToString();
				else
					return String.Empty;
		}

		public IComparable MinimumValue
		{
			get
			{
				return m_min;
			}
			set
			{
				m_min = value;
				labelMin.Text = FormatValue(value);
				SetLabelMitte();
				panel1.Invalidate();
			}
		}

		public IComparable MaximumValue
		{
			get
			{
				return m_max;
			}
			set
			{
				m_max = value;
				labelMax.Text = FormatValue(value);
				SetLabelMitte();
				panel1.Invalidate();
			}
		}

		private void SetLabelMitte()
		{
			// Without a data type the bounds can't be converted, so the label keeps its old text.
			if (Klassifizierung?.DataType == null) return;

			try
			{
				double min = NumericSimulation.ForceToDouble(m_min, Klassifizierung.DataType);
				double max = NumericSimulation.ForceToDouble(m_max, Klassifizierung.DataType);
				// Example: min 0 and max 10 give 5, which is then converted back into the
				// classification's data type.
				double mitte = (min + max) / 2;
				object o = NumericSimulation.GetFromDouble(mitte, Klassifizierung.DataType);
				labelMitte.Text = FormatValue(o);
			}
			catch
			{
				// Any exception from the conversion, such as an unset bound, blanks the label.
				labelMitte.Text = "";
			}
		}

		private void Histogramm_Paint(object sender, PaintEventArgs e)
		{

		}

		private void DrawBorder(System.Drawing.Graphics g)
		{
			g.DrawRectangle(System.Drawing.SystemPens.ControlDark, 0, 0, panel1.Width - 1, panel1.Height - 1);
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// With no classification or either bound missing, only the border is drawn.
			if (this.Klassifizierung == null || m_max == null || m_min == null)
			{
				DrawBorder(e.Graphics);
				return;
			}
			try
			{
				// A Klassenlos classification is sampled in 100 bands; otherwise there is one band
				// per class.
				int count = (this.Klassifizierung.Klassenlos) ? 100 : this.Klassifizierung.Count;

				double vmin = NumericSimulation.ForceToDouble(m_min, this.Klassifizierung.DataType);
				double vmax = NumericSimulation.ForceToDouble(m_max, this.Klassifizierung.DataType);

				for (int i = 0; i < count; i++)
				{

					// Example: count 5, vmin 0 and vmax 100 give 0, 25, 50, 75 and 100; with count
					// 1 only vmin is sampled.
					double v = vmin + ((count > 1) ? ((float)i / (float)(count - 1)) : 0f) * (vmax - vmin);
					// If one sample fails to convert or classify, only its band is skipped.
					try
					{
						object oo = NumericSimulation.GetFromDouble(v, this.Klassifizierung.DataType);
						Werteklasse wk = this.Klassifizierung.Analyse(oo);

						// Example: height 402 and count 100 give y = i*402/100 and h = 4+1 = 5;
						// the extra pixel covers rows lost to integer truncation.
						int y = i * this.panel1.Height / count;
						int h = this.panel1.Height / count + 1;

						// Brushes that aren't fully opaque are drawn over white instead of the
						// control background.
						if (CommonBrush.GetRepresentativeColor(wk.farbe).A != 255)
							e.Graphics.FillRectangle(Brushes.White, 0, y, this.panel1.Width, h);

						e.Graphics.FillRectangle(wk.farbe.ToGDI(true), 0, y, this.panel1.Width, h);
					}
					catch
					{
					}
				}

			}
			catch (Exception ee)
			{
				// Failures outside the loop are traced; the border is still drawn afterwards.
				TraceHelper.TraceError(ee, true);
			}
			DrawBorder(e.Graphics);
		}

		private void panel1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The panel's double-click is re-raised as this control's own MouseDoubleClick; nested
			// calls are ignored while one is running.
			if (m_nInMouseDoubleClick > 0)
				return;
			m_nInMouseDoubleClick++;
			OnMouseDoubleClick(e);
			m_nInMouseDoubleClick--;
		}

		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{

		}

		private void ColorHistogramm_Resize(object sender, EventArgs e)
		{
			// The labels sit 10 pixels to the right of the panel: min at the top, midpoint
			// centered vertically, max at the bottom.
			int nLocX = (panel1.Right + 10);
			int nLocY = 1;
			labelMin.Location = new System.Drawing.Point(nLocX, nLocY);
			labelMitte.Location = new System.Drawing.Point(nLocX, this.Height / 2 - labelMitte.Height / 2);
			labelMax.Location = new System.Drawing.Point(nLocX, this.Height - labelMax.Height - nLocY);
		}
	}
}
