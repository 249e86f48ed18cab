using System.Data.Common;
using System.Xml;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.GridControl;
	/// <summary>
	/// Spalten-Handler für Farb-Textwerte.
	/// </summary>
	public class FarbColumnHandler : GridColumnHandler
		{
		#region ctor

		/// <summary>
		/// Width in pixels of the colour swatch. AutoSizeColumn adds it to the column width, and
		/// OnDrawCell starts the text this far plus 5 to the right.
		/// </summary>
		protected const int ColorWidth = 20;

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="FarbColumnHandler"/>-Klasse.
		/// </summary>
		public FarbColumnHandler()
			{
			this.DrawAsText = true;
			}
		#endregion

		/// <summary>
		/// Gibt den Anzeigenamen des Handlers zurück.
		/// </summary>
		public override string ToString()
			{
			return GridControl_Resources.Farbe;
			}


		/// <summary>
		/// Hängt die Handler an die Spalte an.
		/// </summary>
		/// <param name="col">Die Spalte.</param>
		public override void Attach(GridColumn col)
			{
			base.Attach(col);
			// "|..." gives the cell an ellipsis button, which raises OnButtonClick. Detach clears
			// it again.
			col.FlexGridColumn.ComboList = "|...";
			}

		/// <summary>
		/// Hängt den Handler von der Spalte ab.
		/// </summary>
		public override void Detach()
			{
			// Must run before base.Detach, because m_GridCol is still needed here.
			m_GridCol.FlexGridColumn.ComboList = "";
			base.Detach();
			}

		/// <summary>
		/// Richtet die Spalte automatisch aus.
		/// Die Farb-Spalte bekommt die Breite des Farbfelds zuzüglich 8 oder der Textbreite.
		/// </summary>
		/// <param name="fast"><c>true</c>, die Rechenoperation soll beschleunigt werden, sonst <c>false</c>.</param>
		public override void AutoSizeColumn(bool fast)
			{
			C1.Win.C1FlexGrid.Column spalte = m_GridCol.FlexGridColumn;
			if (this.DrawAsText)
				{
				base.AutoSizeColumn(fast);
				}
			else
				{
				spalte.Width = 8;
				}
			spalte.Width += FarbColumnHandler.ColorWidth;
			}

		#region Properties

		/// <summary>
		/// Gibt an, ob die Farbe als Text angezeigt werden soll zurück / legt den Wert fest.
		/// </summary>
		public bool DrawAsText { get; set; }
		#endregion

		/// <summary>
		/// Behandelt OnDrawCell
		/// </summary>
		protected override void OnDrawCell(object sender, GetValueEventArgs val, OwnerDrawCellEventArgs e)
			{
			// With no text the cell is left to the grid's default drawing; e.Handled stays false.
			if (e.Text == null) return;

			this.SetOwnerDrawCellDefaults(e);
			C1.Win.C1FlexGrid.C1FlexGrid grid = m_GridCol.FlexGrid;

			bool selected = grid.Rows[e.Row].Selected;
			// Hintergrund
			if (selected)
				{
				using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(m_GridCol.GridControl.SelectedRowBackgroundColor))
					e.Graphics.FillRectangle(brush, e.Bounds);
				}
			else
				e.DrawCell(DrawCellFlags.Background);
			e.DrawCell(DrawCellFlags.Border);

			bool handled = false;

			// Zeichnen
			string farbwert = e.Text.Trim();
			System.Drawing.Rectangle rc = e.Bounds;
			// Insets 3 px left and right and 2 px top and bottom, then fixes the width to the
			// swatch size. For a 16 px high cell the swatch is 20 x 11.
			rc.Inflate(-3, -2);
			rc.Width = ColorWidth;
			rc.Height -= 1;
			int argb = 0;
			if (BriveVik.Common.Graphics.ColorHelper.ConvertStringToARGB(farbwert, out argb))
				{
				uint uArgb = (uint)argb;
				// Only when the setting is IfMissing, a value with alpha byte 0, such as
				// 0x00FF0000, is treated as fully opaque and becomes 0xFFFF0000. The uint
				// arithmetic avoids overflowing a signed int.
				if (HtmlAlphaRepresentation.Value == HtmlAlphaRepresentation.HtmlAlphaRepresentations.IfMissing &&
				    (uArgb & 0xFF000000) == 0) // Wenn kein Alpha-Wert vorhanden ist, so ist der alpha-wert auf "1" zu setzen.
					uArgb = uArgb + 0xFF000000;
				using System.Drawing.SolidBrush farbe = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((int)uArgb));
				using System.Drawing.Pen rahmen = new System.Drawing.Pen(m_GridCol.FlexGridColumn.StyleDisplay.ForeColor);
				// erst weiß, dann Viereck füllen und dann Rechteck
				e.Graphics.FillRectangle(System.Drawing.Brushes.White, rc);
				e.Graphics.FillRectangle(farbe, rc);
				e.Graphics.DrawRectangle(rahmen, rc);
				handled = true;
				}
			// A value that cannot be parsed is drawn as a red box with a cross, and the text is
			// still drawn after it.
			if (!handled)
				{
				using System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Red, 1f);
				e.Graphics.DrawRectangle(pen, rc);
				e.Graphics.DrawLine(pen, rc.Location, new System.Drawing.Point(rc.Right, rc.Bottom));
				e.Graphics.DrawLine(pen, new System.Drawing.Point(rc.Right, rc.Top), new System.Drawing.Point(rc.Left, rc.Bottom));
				handled = true;
				}


			// Text
			if (this.DrawAsText)
				{
				System.Drawing.Font font = e.Style.Font;
				rc = e.Bounds;
				// The text starts 25 px from the left (20 swatch + 5 gap), and the same amount is
				// taken off the width.
				rc.X += FarbColumnHandler.ColorWidth + 5;
				rc.Width -= FarbColumnHandler.ColorWidth + 5;
				m_GridCol.FlexGridColumn.StyleDisplay.Render(e.Graphics, rc, e.Text, null, DrawCellFlags.Content);
				}

			e.Handled = handled;
			}

		/// <summary>
		/// Behandelt OnButtonClick
		/// </summary>
		protected override void OnButtonClick(object sender, GetValueEventArgs val, RowColEventArgs e)
			{
			// Farbe aus dem Wert ermitteln...
			int argb = 0;
			BriveVik.Drawing.Color curColor = BriveVik.Drawing.Color.Empty;
			C1.Win.C1FlexGrid.C1FlexGrid grid = m_GridCol.FlexGrid;
			string tmp = grid.GetDataDisplay(e.Row, e.Col);
			if (BriveVik.Common.Graphics.ColorHelper.ConvertStringToARGB(tmp, out argb))
				curColor = BriveVik.Drawing.Color.FromArgb(argb);
			// Dialog anzeigen...
			SolidTransparentColorPicker picker = new SolidTransparentColorPicker();
			picker.Color = curColor;

			System.Drawing.Rectangle cellPos = grid.GetCellRect(e.Row, e.Col);
			ControlBasedWindowsFormsEditorService svc = new ControlBasedWindowsFormsEditorService(grid, cellPos);

			// Only ColorPicked clears the flag. Closing the drop-down in any other way counts as
			// cancel and nothing is written.
			bool cancelled = true;
			picker.ColorPicked += (_s, _e) =>
				{
				cancelled = false;
				svc.CloseDropDown();
				};
			svc.DropDownControl(picker);
			BriveVik.Drawing.Color color = picker.Color;
			picker.Dispose();

			if (cancelled) return;

			// Alle selektierten Zeilen prüfen, ob
			// color mit dem Wert aus dem Grid übereinstimmt, falls nicht hier zuweisen.
			bool colorValuesDifferent = true;
			bool argbValuesDifferent = true;
			if (color.R == curColor.R && color.G == curColor.G && color.B == curColor.B)
				colorValuesDifferent = false;
			if (color.A == curColor.A)
				argbValuesDifferent = false;
			// Nun überschreiben
			m_GridCol.GridControl.BeginSetData();
			try
				{
				m_GridCol.GridControl.BlockNextSelectionUpdate = true;
				IDataSource ds = m_GridCol.GridControl.Filter;
				// While a new row is being added, no batch update is started on the data source.
				// Begin and End stay paired through the same flag.
				bool isAddingRow = ds.AddNewRowIndex>-1;
				if (!isAddingRow) ds.BeginDataBatchUpdate();
				try
					{
					foreach (int i in m_GridCol.GridControl.SelectedRowIndizies)
						{
						tmp = grid.GetDataDisplay(i, e.Col);
						if (BriveVik.Common.Graphics.ColorHelper.ConvertStringToARGB(tmp, out argb))
							{
							curColor = BriveVik.Drawing.Color.FromArgb(argb);
							int red;
							int green;
							int blue;
							int alpha;
							if (colorValuesDifferent)
								{
								red = color.R;
								green = color.G;
								blue = color.B;
								}
							else
								{
								red = curColor.R;
								green = curColor.G;
								blue = curColor.B;
								}
							if (argbValuesDifferent)
								alpha = color.A;
							else
								alpha = curColor.A;
							curColor = BriveVik.Drawing.Color.FromArgb(alpha, red, green, blue);
							grid.SetData(i, e.Col, BriveVik.Common.Graphics.ColorHelper.ConvertColorToString(curColor));
							}
						else
							grid.SetData(i, e.Col, BriveVik.Common.Graphics.ColorHelper.ConvertColorToString(color));
						}
					}
				finally
					{
					if (!isAddingRow) ds.EndDataBatchUpdate();
					}
				}
			finally
				{
				m_GridCol.GridControl.EndSetData();
				}
			}

		
		#region Xml
		
		/// <summary>
		/// Liest die zugehörigen Daten aus dem XML-Reader.
		/// </summary>
		public override void ReadXml(System.Xml.XmlReader reader)
			{
			BriveVik.Common.Xml.LTXmlReaderHelper helper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
			// A missing attribute falls back to true, the same default as the constructor.
			this.DrawAsText = helper.GetAttribute("DrawAsText", true);
			helper.ReadElements(null);
			}

		/// <summary>
		/// Schreibt die zugehörigen Daten in den XML-Writer.
		/// </summary>
		public override void WriteXml(System.Xml.XmlWriter writer)
			{
			BriveVik.Common.Xml.LTXmlWriterHelper helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
			helper.WriteAttributeString("DrawAsText", this.DrawAsText);

			helper.WriteBaseClass(base.WriteXml);
			}
		#endregion
		} // public class FarbColumnHandler
