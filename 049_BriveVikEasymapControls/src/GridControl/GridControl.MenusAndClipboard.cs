/*
 * Handles the grid's selection events, its context-menu commands and clipboard copy and paste for
 * the partial GridControl. BeforeSelChange may cancel or redirect a pending selection change based
 * on where the mouse went down. AfterSelChange forwards the changes that survive as
 * SelectionChanged and mark-change notifications. The menu handlers act on currentContextColumn
 * and currentContextRow and wrap each change in FireBeginUpdate/FireEndUpdate, so listeners see
 * one labelled update. Copy writes tab-separated text plus an HTML table of the visible columns in
 * display order; paste turns tab-separated clipboard text into new Filter rows inside a batch
 * update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ClipboardSupport;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Configuration;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Design;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Drawing;
using BriveVik.WinApi;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.GridControl
{
	using Column = BriveVik.Data.Common.Column;
	using Point = System.Drawing.Point;
	public partial class GridControl : Common.Controls.ComponentModel.LTComponentUserControl, ICommandSupport, IUpdateSupport, IFireUpdateSupport, IIconProvider
	{
		private void gridControl2_AfterSelChange(System.Object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			// A suspended selection raises nothing and leaves the owner-draw row state as it is.
			if (SelectionChangeSuspended) {
				return;
			}

			// A range that starts or ends at row index 0 or below is a header or empty selection
			// and produces no notification.
			if (e.NewRange.r1 <= 0 || e.NewRange.r2 <= 0) {
				return;
			}

			// With no modifier keys held, a change that keeps the same rows and lies wholly in
			// data columns (c1 and c2 above 0) only moves between columns, so listeners are not
			// told. A change involving column 0 still notifies even when the rows are unchanged.
			if (Control.ModifierKeys == Keys.None && e.NewRange.r1 == e.OldRange.r1 && e.NewRange.r2 == e.OldRange.r2
				&& e.NewRange.c1 > 0 && e.NewRange.c2 > 0) {
				return;
			}

			// Records that this change happened while a mouse-down point was set, that is, during
			// a press.
			if (!m_MouseDownPoint.IsEmpty) {
				_SelChangeBeforeClick = true;
			}

			if (SelectionChanged != null) {
				SelectionChanged(this, e);
			}

			// The current modifier keys travel with the range, so mark listeners see how the
			// change was made.
			FireMarkChanged(Control.ModifierKeys, e);

			m_Grid.Invalidate();
			// Setting this to -1 means no row is taken as already drawn after the repaint.
			_LastOwnerDrawRow = -1;
		}

		/// <summary>
		/// Handles C1FlexGrid (BeforeSelChange) event
		/// Enables right click to select current property just only by right click mouse event 
		/// even though another (selected) property is still focused
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event parameter</param>
		void m_Grid_BeforeSelChange(object sender, RangeEventArgs e)
		{
			// Re-entry guard. This handler sets Col and Row itself further down, which raises
			// BeforeSelChange again; m_InBeforeSelChange makes those nested calls return at once.
			// A positive SuspendSelectionChanged count has the same effect.
			if (m_InBeforeSelChange || m_SuspendSelectionChanged > 0) {
				return;
			}

			_LastOwnerDrawRow = -1;

			m_InBeforeSelChange = true;
			try {
				// Only a plain mouse press, with no Shift or Ctrl, is redirected here. Presses
				// with modifiers fall through to the range checks below.
				if (!m_MouseDownPoint.IsEmpty && Control.ModifierKeys == Keys.None) {
					HitTestInfo htiMouseDown = m_Grid.HitTest(m_MouseDownPoint);

					if (htiMouseDown.Column > 0 || MarkChangedNoResetOnMarkedRows) {
						if (htiMouseDown.Row >= HeaderRowCount) {
							// A press on a row that is not selected lets the grid's own change go
							// ahead, subject to the range checks further down.
							if (!m_Grid.Rows[htiMouseDown.Row].Selected) {
								// Zeile nicht ändern
							} else if (m_Grid.Row == htiMouseDown.Row && m_Grid.Col == htiMouseDown.Column) {
								// A press on the cell that already holds the cursor changes
								// nothing, so the grid's change is dropped.
								e.Cancel = true;
								return;
							}
							else {
								// A press on another cell of an already selected row moves the
								// cursor while keeping the multi-row selection. The selected row
								// indices are captured before Col and Row are set, then restored
								// by SelectRows. Example: rows 3, 5 and 7 are selected and the
								// press lands on row 5, column 2; the cursor moves to (5,2) and
								// rows 3, 5 and 7 stay selected. Redraw is off and notifications
								// are suspended meanwhile, and e.Cancel keeps the grid from
								// applying its own range.
								SuspendSelectionChanged();
								m_Grid.Redraw = false;

								try {
									int[] vorher = SelectedRowIndizies;
									
									m_Grid.Col = htiMouseDown.Column;
									m_Grid.Row = htiMouseDown.Row;

									SelectRows(vorher, true);
								}
								finally {
									m_Grid.Redraw = true;
									ResumeSelectionChanged();
								}

								e.Cancel = true;
								return;
							}
						}
					}
					else if (htiMouseDown.Column == 0 && htiMouseDown.Row >= HeaderRowCount) {
						// erst beim Loslassen der Maustaste selektieren
						return;
					}
				}

				// Invalid or negative old or new ranges are left for the grid to apply unchanged.
				if (!e.OldRange.IsValid || e.OldRange.r1 < 0 || e.OldRange.r2 < 0 || e.OldRange.c1 < 0 || e.OldRange.c2 < 0) {
					return;
				}

				if (!e.NewRange.IsValid || e.NewRange.r1 < 0 || e.NewRange.r2 < 0 || e.NewRange.c1 < 0 || e.NewRange.c2 < 0) {
					return;
				}

				// A new range that is exactly the cursor cell is cancelled, so the existing
				// selection stays. When Ctrl alone is held, the grid applies it.
				if (m_Grid.CursorCell.LeftCol == e.NewRange.LeftCol
					&& m_Grid.CursorCell.TopRow == e.NewRange.TopRow
					&& m_Grid.CursorCell.RightCol == e.NewRange.RightCol
					&& m_Grid.CursorCell.BottomRow == e.NewRange.BottomRow) {
					// cancel setzen nur wenn nicht control+Maus
					if (Control.ModifierKeys != Keys.Control) {
						e.Cancel = true;
					}
				}
			}
			finally {
				// Resetting in finally keeps an exception from leaving the handler permanently
				// blocked.
				m_InBeforeSelChange = false;
			}
		}

		/// <summary>
		/// Builds FilterExpression from the grid values of the context column in the chosen rows.
		/// Assigning it replaces any existing filter expression.
		/// </summary>
		private void SetSelectedRowFilter(SimpleFilterExpressionType type) {
			var values = new List<object>();

			int[] selectedRowIndizies = SelectedRowIndizies;

			bool foundContextMenuInSelection = true;

			// If the right-clicked row is among the selected rows, every selected row contributes
			// a value; otherwise only the right-clicked row does. Example: rows 2 and 4 are
			// selected and row 6 is right-clicked, so only row 6's value is used.
			foreach (int i in selectedRowIndizies) {
				if (i == currentContextRow) {
					foundContextMenuInSelection = false;
					break;
				}
			}

			if (foundContextMenuInSelection) {
				selectedRowIndizies = new int[] { currentContextRow };
			}

			// A grid column without a data Column yields no filter, and FilterExpression keeps its
			// old value.
			var column = GridColumns[currentContextColumn].Column;
			if (column == null) {
				return;
			}

			var propDesc = column.PropertyDescriptor;
			var dataSource = DataSource.ToDataSource();
			var typeCont = new GridControlTypeDescriptorContext(propDesc, ((IList)dataSource)[0]);

			foreach (int r in selectedRowIndizies) {
				// Raw cell values from GetData, not display text, are collected, so FilterRow
				// formats each value itself.
				object value = m_Grid.GetData(r, currentContextColumn);
				values.Add(value);
			}

			FilterExpression = GenerateFilterExpression(column, type, values);
		}

		/// <summary>
		/// Joins one comparison per value. equal, greater and smaller join with " or ", while
		/// unequal uses "&lt;&gt;" joined with " and ", so a row must differ from every value.
		/// Example: two values with unequal give two "&lt;&gt;" comparisons joined by " and ". An
		/// empty list yields an empty string and a null column yields null.
		/// </summary>
		private string GenerateFilterExpression(Column col, SimpleFilterExpressionType type, List<object> values) {
			string expression = "";

			string separator = " or ";
			string comparator = "=";

			if (col == null) {
				return null;
			}

			switch (type) {
				case SimpleFilterExpressionType.unequal:
					separator = " and ";
					comparator = "<>";
					break;
				case SimpleFilterExpressionType.greater:
					comparator = ">";
					break;
				case SimpleFilterExpressionType.smaller:
					comparator = "<";
					break;
				default:
					comparator = "=";
					break;
			}

			foreach (object value in values) {
				if (!string.IsNullOrEmpty(expression)) {
					expression += separator;
				}

				expression += FilterRow.GetFormattedExpressionText(col, value, comparator);
			}

			return expression;
		}

		private void mnuFilterAuswahl_Click(object sender, EventArgs e) {
			// Index 0 is the fixed header row or column, so a context position below 1 has no data
			// cell and the command does nothing.
			if (currentContextColumn < 1 || currentContextRow < 1) {
				return;
			}

			// FireEndUpdate in finally closes the labelled update even when filtering fails. The
			// error is then shown to the user instead of escaping the menu click.
			try {
				FireBeginUpdate(locTextAuswahlbasierterFilter);
				try {
					SetSelectedRowFilter(SimpleFilterExpressionType.equal);
				}
				finally {
					FireEndUpdate();
				}
			}
			catch (Exception ex) {
				TraceHelper.DisplayError(this.ToIWindow(), ex);
			}
		}

		private void mnuFilterNotAuwahl_Click(object sender, EventArgs e) {
			// Same flow as the selection filter, but it excludes the chosen values using the
			// unequal comparison.
			if (currentContextColumn < 1 || currentContextRow < 1) {
				return;
			}

			try {
				FireBeginUpdate(locTextAuswahlausschliessenderFilter);
				try {
					SetSelectedRowFilter(SimpleFilterExpressionType.unequal);
				}
				finally {
					FireEndUpdate();
				}
			}
			catch (Exception ex) {
				TraceHelper.DisplayError(this.ToIWindow(), ex);
			}
		}

		private void mnuFilter_DropDownOpening(object sender, EventArgs e) {
			if (currentContextColumn >= 1) {
				bool isBrush = GridColumns[currentContextColumn].DataType.MatchType(typeof(Drawing.Brush));
				bool isEdBrush = GridColumns[currentContextColumn].DataType.MatchType(typeof(BriveVik.Common.Graphics.EditableBrush));
			}
		}

		public ToolStripMenuItem MenuFilter {
			get { return mnuFilter; }
		}

		private void mnuShowSum_Click(object sender, EventArgs e) {
			ClickSpecial(delegate() { ShowSum = !ShowSum; });
		}

		private void mnuShowAverage_Click(object sender, EventArgs e) {
			ClickSpecial(delegate() { ShowAverage = !ShowAverage; });
		}

		/// <summary>
		/// Runs the toggle inside a labelled update, then re-runs the column-header menu's Opening
		/// handler with null arguments so its items reflect the new ShowSum or ShowAverage state.
		/// </summary>
		private void ClickSpecial(Action doIt) {
			FireBeginUpdate(locTextSummenzeile);
			try {
				doIt();
			}
			finally {
				FireEndUpdate();
			}
			mnuColumnHeader_Opening(null, null);
		}

		private void mnuAnsicht_DropDownOpening(object sender, EventArgs e) {
			bool enab = true;
			bool enabBarNumber = true;
			bool enabBarNoNumber = false;
			bool enabColor = true;

			bool isValueView = false;
			bool isBarView = false;
			bool isBarNoValView = false;
			bool isColorView = false;

			// Defaults for when no column was right-clicked: every view item is disabled.
			if (currentContextColumn <= 0) {
				enab = false;
				enabBarNumber = false;
				enabBarNoNumber = false;
				enabColor = false;
			} if (currentContextColumn > 0 && GridColumns.Count > currentContextColumn) {
				var gc = GridColumns[currentContextColumn];

				isValueView = gc.ColumnHandler is TextColumnHandler;
				isBarView = gc.ColumnHandler is BalkenColumnHandler;
				isBarNoValView = gc.ColumnHandler is BalkenColumnWithoutTextHandler;
				isColorView = gc.ColumnHandler is FarbColumnHandler;

				// View items are enabled only when the column currently uses one of the four
				// handlers below; any other handler disables all four items.
				var newEnab = isValueView || isBarView || isBarNoValView || isColorView;
				enab = newEnab;

				// "Numeric" means any value type, so bool or DateTime columns count as numeric
				// here. Example: an int column enables both bar items and disables the color item;
				// a string column enables the color item and disables the bars.
				bool colIsNumeric = gc.FlexGridColumn.DataType != null && gc.FlexGridColumn.DataType.IsValueType;

				enabColor = !colIsNumeric && newEnab;
				enabBarNumber = colIsNumeric && newEnab;
				enabBarNoNumber = colIsNumeric && newEnab;
			}

			mnuAnsichtBalkenMitDatenwert.Enabled = enabBarNumber;
			mnuAnsichtBalkenOhneDatenwert.Enabled = enabBarNoNumber;
			mnuAnsichtDatenwert.Enabled = enab;
			mnuAnsichtFarbwert.Enabled = enabColor;

			// Check marks mirror the handler currently installed on the column.
			mnuAnsichtDatenwert.Checked = isValueView;
			mnuAnsichtBalkenMitDatenwert.Checked = isBarView;
			mnuAnsichtBalkenOhneDatenwert.Checked = isBarNoValView;
			mnuAnsichtFarbwert.Checked = isColorView;
		}

		/// <summary>
		/// Lets code outside the menu switch a column to plain text display. currentContextColumn
		/// keeps the passed index afterwards.
		/// </summary>
		public void SetColumnDefaultView(int col) {
			currentContextColumn = col;

			mnuAnsichtDatenwert_Click(null, EventArgs.Empty);
		}

		/// <summary>
		/// Swaps the column's display handler inside a labelled update. Refresh runs after the
		/// update closes, so the grid repaints with the new handler at once; the bar and color
		/// handlers below follow the same pattern.
		/// </summary>
		private void mnuAnsichtDatenwert_Click(object sender, EventArgs e) {
			if (currentContextColumn <= 0) {
				return;
			}

			FireBeginUpdate(locTextSpaltenanzeige);
			try {
				var gc = this.GridColumns[currentContextColumn];
				this.GridColumns[currentContextColumn].ColumnHandler = new TextColumnHandler();
			}
			finally {
				FireEndUpdate();
			}
			m_Grid.Refresh();
		}

		private void mnuAnsichtBalkenMitDatenwert_Click(object sender, EventArgs e) {
			if (currentContextColumn <= 0) {
				return;
			}

			FireBeginUpdate(locTextSpaltenanzeige);
			try {
				var gc = this.GridColumns[currentContextColumn];
				this.GridColumns[currentContextColumn].ColumnHandler = new BalkenColumnHandler();
			}
			finally {
				FireEndUpdate();
			}
			m_Grid.Refresh();
		}

		private void mnuAnsichtBalkenOhneDatenwert_Click(object sender, EventArgs e) {
			if (currentContextColumn <= 0) {
				return;
			}

			FireBeginUpdate(locTextSpaltenanzeige);
			try {
				var gc = this.GridColumns[currentContextColumn];
				this.GridColumns[currentContextColumn].ColumnHandler = new BalkenColumnWithoutTextHandler();
			}
			finally {
				FireEndUpdate();
			}
			m_Grid.Refresh();
		}

		/// <summary>
		/// Lets code outside the menu switch a column to color display; currentContextColumn keeps
		/// the passed index afterwards.
		/// </summary>
		public void SetColumnFarbwertView(int col) {
			currentContextColumn = col;

			mnuAnsichtFarbwert_Click(null, EventArgs.Empty);
		}

		private void mnuAnsichtFarbwert_Click(object sender, EventArgs e) {
			if (currentContextColumn <= 0) {
				return;
			}

			FireBeginUpdate(locTextSpaltenanzeige);
			try {
				var gc = this.GridColumns[currentContextColumn];
				this.GridColumns[currentContextColumn].ColumnHandler = new FarbColumnHandler();
			}
			finally {
				FireEndUpdate();
			}
			m_Grid.Refresh();
		}

		private void mnuColumnRename_Click(object sender, EventArgs e) {
			if (currentContextColumn <= 0) {
				return;
			}

			// The rename page is pre-filled with the current caption. Only OK writes the new
			// caption, through ColumnVerify, and Update applies it; cancelling leaves the column
			// unchanged.
			var dialog = new BriveVik.Common.Controls.Wizard.SimpleDialog();
			dialog.AutoFillCaption = true;

			var page = new pageRenameColumn();
			dialog.Size = page.Size;
			dialog.AddPage(page);

			page.ColumnName = GridColumns[currentContextColumn].Caption;

			if (dialog.ShowDialog(this) == DialogResult.OK) {
				FireBeginUpdate(locTextSpalteUmbenennen);
				try {
					GridColumns[currentContextColumn].ColumnVerify.Caption = page.ColumnName;
					GridColumns[currentContextColumn].Update();
				}
				finally {
					FireEndUpdate();
				}
			}
		}

		/// <summary>
		/// Event zur Ermittlung eines TypeConverters für den internen Export. Die Event-Funktion kann alle Standard-Typkonverter austauschen.
		/// </summary>
		public event EventHandler<ConverterForExportRequestedEventArgs> ConverterForExportRequested;

		/// <summary>
		/// Starts from the column's TypeConverter, or null without a column. Subscribers may
		/// replace it through e.Converter, and whatever value e.Converter holds after the event is
		/// returned, null included.
		/// </summary>
		private TypeConverter GetConverterForExport(GridColumn gc) {
			TypeConverter conv = gc == null ? null : gc.TypeConverter;

			if (ConverterForExportRequested == null) {
				return conv;
			}

			ConverterForExportRequestedEventArgs e = new ConverterForExportRequestedEventArgs(gc);
			e.Converter = conv;

			ConverterForExportRequested(this, e);

			return e.Converter;
		}

		/// <summary>
		/// cellOnly ist true wenn nur der Inhalt einer einzelnen Zelle kopiert werden soll.
		/// </summary>
		/// <param name="cellOnly"></param>
		public void CopyToClipboard(bool cellOnly = false) {
			using (new WaitCursor()) {
				try {
					// Shift or Shift+Ctrl selects culture-neutral export, where values go through
					// the column converter instead of the grid's display formatting.
					bool neutralKultur = (ModifierKeys == Keys.Shift || ModifierKeys == (Keys.Shift | Keys.Control));

					// Single-Cell-Copy 
					if (cellOnly && m_Grid.Row >= m_Grid.Rows.Fixed && m_Grid.Col >= m_Grid.Cols.Fixed) {
						// Es wurde Einzelzellenkopie angefordert
						if (ModifierKeys == (Keys.Shift | Keys.Control)) {
							// Neutraler Inhalt
							GridColumn gc = GridColumns[m_Grid.Cols[m_Grid.Col]];
							// With Ctrl+Shift on a single cell, a converter whose mode is not
							// FormatString means the raw value goes out through Convert.ToString
							// instead of the display text.
							var conv = GetConverterForExport(gc);

							var chAlways = conv != null ? conv.ConvertAllways() : ConvertAlwaysMode.FormatString;
							if (chAlways != ConvertAlwaysMode.FormatString) {
								object value = m_Grid.GetData(m_Grid.Row, m_Grid.Col);

								string strValue = Convert.ToString(value);

								// Clearing first means an empty cell leaves the clipboard empty
								// instead of holding older content.
								Clipboard.Clear();

								if (!string.IsNullOrEmpty(strValue)) {
									Clipboard.SetText(strValue);
								}

								return;
							}
						}

						// Darstellungsinhalt
						// (textInhalt ist mit der Basiskultur belegt)
						string textInhalt = m_Grid.GetDataDisplay(m_Grid.Row, m_Grid.Col);

						Clipboard.Clear();

						if (!string.IsNullOrEmpty(textInhalt)) {
							Clipboard.SetText(textInhalt);
						}

						return;
					}

					#region Spaltenkopfinformationsdaten ermitteln

					// Row choice: with at most one selected row and a full copy, every data row
					// from HeaderRowCount on is copied. With several selected rows they are
					// sorted, so the output follows grid order and not click order. Example: rows
					// clicked as 7, 3, 5 are copied as 3, 5, 7.
					int[] selRows = SelectedRowIndizies;
					if (selRows.GetLength(0) <= 1 && !cellOnly) {
						var listSelRows = new List<int>(m_Grid.Rows.Count);
						for (int I = HeaderRowCount; I < m_Grid.Rows.Count; I++) {
							listSelRows.Add(I);
						}

						selRows = listSelRows.ToArray();
					}
					else if (selRows.GetLength(0) > 1) {
						List<int> list = new List<int>(selRows);
						list.Sort();
						selRows = list.ToArray();
					}

					// Felder nach der Reihenfolge ordnen

					IOrderedEnumerable<GridColumn> sortedGridColumns =
						GridColumns.OrderBy(c => c.FlexGridColumn.SafeIndex);

					StringBuilder sb = new StringBuilder();
					// Set once a column has been written, so a tab goes before every column except
					// the first. The same visibility filter runs in all three column loops, which
					// keeps the header line, the column count and the data cells aligned.
					bool first = false;
					foreach (var clmn in sortedGridColumns) {
						if (clmn.Visible == false || clmn.Hidden == true || string.IsNullOrEmpty(clmn.Name)) {
							continue;
						}

						if (first) {
							sb.Append("\t");
						}

						first = true;

						sb.Append(clmn.Caption);
					}

					sb.AppendLine();

					#endregion

					// The context is built from the first data item and gets each column's
					// PropertyDescriptor inside the loop. With an empty data source it stays null.
					var ctx = default(GridControlTypeDescriptorContext);
					var dataSourceAsIList = DataSourceAsIList;
					if (dataSourceAsIList != null && dataSourceAsIList.Count > 0) {
						ctx = new GridControlTypeDescriptorContext(null, dataSourceAsIList[0]);
					}

					// iData ist die Datenmatrix der Datenzellen der Rows/Columns
					int colCount = 0;
					var colNames = new List<string>();

					#region Spaltenanzahle ermitteln

					foreach (var clmn in sortedGridColumns) {
						if (clmn.Visible == false || clmn.Hidden == true || string.IsNullOrEmpty(clmn.Name)) {
							continue;
						}

						colCount++;
						colNames.Add(clmn.Caption);
					}

					#endregion

					// Holds the same cells, as rows by visible columns, for the HTML clipboard
					// format.
					var iData = new DefaultTabularData(selRows.Length, colCount, colNames.ToArray());
					int dataRow = 0;
					foreach (int row in selRows) {
						first = false;
						int dataCol = 0;
						foreach (var clmn in sortedGridColumns) {
							if (clmn.Visible == false || clmn.Hidden == true || string.IsNullOrEmpty(clmn.Name)) {
								continue;
							}

							if (first) {
								sb.Append("\t");
							}

							first = true;

							// A column with no handler, or a null or DBNull value, leaves its cell
							// empty but still advances dataCol. The tab was already written, so
							// the text columns stay aligned.
							if (clmn.ColumnHandler == null) {
								dataCol++;
							}
							else {
								object val = m_Grid.GetData(row, clmn.FlexGridColumn.Index);
								if (val == null || val == DBNull.Value) {
									dataCol++;
									continue;
								}

								if (ctx != null) {
									ctx.PropertyDescriptor = clmn.PropertyDescriptor;
								}

								// Boolsche Werte normalisieren auf "true" bzw. "false"
								bool isBool = (clmn.ColumnHandler is TextColumnHandler) && clmn.DataType == typeof(bool);

								// In neutral mode every non-bool value passes through the
								// converter. Otherwise the converter is used only when its mode is
								// FormatString, and any other value reaches Convert.ToString
								// unchanged. Bools in text columns in neutral mode go out as
								// Convert.ToString gives them.
								TypeConverter conv = GetConverterForExport(clmn);
								var chAlways = conv.ConvertAllways();

								// V 13.2.4.0
								// Abschaltung der Umwandlung für die Boolschen Werte
								// V 12.2.0.0 (Umwandlung nur wenn kulturneutral oder string-Formater)
								if (neutralKultur && !isBool) {
									if (conv != null) {
										val = conv.ConvertToString(ctx, val);
									}
								}
								else if (conv != null && chAlways == ConvertAlwaysMode.FormatString) {
									// Umwandlung mit der im GridControl angegebenen Formatstring-Vorschrift.
									val = conv.ConvertToString(ctx, val);
								}

								string inhalt = Convert.ToString(val);
								// The HTML matrix receives the text before CSV quoting; only the
								// tab-separated text is quoted.
								iData.SetValue(dataRow, dataCol, inhalt);

								// Entfernung kritischer Zeichen
								inhalt = NormalizeCSVString('\t', '"', inhalt);

								sb.Append(inhalt);

								dataCol++;
							}
						}
						sb.AppendLine();
						dataRow++;
					}

					string strClipboard = sb.ToString();
					// The DataObject offers plain text, Unicode text and HTML, so the target picks
					// its format. Passing true keeps the data on the clipboard after the
					// application exits.
					Clipboard.Clear();

				
					string htmlcontent = HtmlClipboardFormatSupport.GetHtmlClipboardContent(iData, Caption, null);
				
					DataObject data = new DataObject();
					data.SetData(DataFormats.Text, strClipboard);
					data.SetData(DataFormats.UnicodeText, strClipboard);
					data.SetData(DataFormats.Html, htmlcontent);

					Clipboard.SetDataObject(data, true);
				}
				catch (Exception ex) {
					TraceHelper.DisplayError(this.ToIWindow(), ex, true);
				}
			}
		}

		/// <summary>
		/// Quotes text that contains a newline, the delimiter or the text delimiter, and doubles
		/// embedded text delimiters. Examples: a"b becomes "a""b", and a&lt;tab&gt;b becomes
		/// "a&lt;tab&gt;b". A default text delimiter turns quoting off, and null or empty text is
		/// returned as it is.
		/// </summary>
		public static string NormalizeCSVString(char delimiter, char textDelimiter, string text) {
			if (string.IsNullOrEmpty(text)) {
				return text;
			}

			var toTx = false;
			if (text.Contains('\n')) {
				toTx = true;
			}

			if (text.Contains(delimiter)) {
				toTx = true;
			}

			if (textDelimiter != default) {
				if (text.Contains(textDelimiter)) {
					text = text.Replace(textDelimiter.ToString(), textDelimiter + "" + textDelimiter);
					toTx = true;
				}
			}

			if (textDelimiter != default && toTx) {
				text = string.Format("{0}{1}{2}", textDelimiter, text, textDelimiter);
			}

			return text;
		}

		private void m_Grid_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e) {
			// Ctrl+C copies only the current cell, unlike the toolbar button, which copies rows.
			// Each key check is independent, not else-if.
			if (e.Control == true && e.KeyCode == Keys.C) {
				e.Handled = true;
				CopyToClipboard(true);
			}
			if (e.Control == true && e.KeyCode == Keys.A) {
				// Ctrl+A and Delete act on the grid only while no cell editor is open.
				if (m_Grid.Editor == null) {
					e.Handled = true;
					SelectAll(e);
				}
			}
			if (e.KeyCode == Keys.Delete) {
				if (m_Grid.Editor == null) {
					e.Handled = true;
					bindingNavigatorDeleteItem_Click(sender, e);
				}
			}
			if (e.Control == true && e.KeyCode == Keys.V) {
				e.Handled = true;
				PasteFromClipboard();
			}
		}

		private void toolCopy_Click(object sender, EventArgs e) {
			CopyToClipboard();
		}

		/// <summary>
		/// Paste needs a Filter that is writable and allows new rows; any failed precondition
		/// returns silently.
		/// </summary>
		private void PasteFromClipboard() {
			using (new WaitCursor()) {
				try {
					// Feststellen: kann etwas eingefügt werden?
					if (Filter == null || Filter.ReadOnly == true || Filter.AllowNew == false) {
						return;
					}

					IDataObject iData = Clipboard.GetDataObject();
					if (iData == null) {
						return;
					}

					if (Clipboard.ContainsText() == false) {
						return;
					}

					// Parsing uses tab separators and double-quote text delimiters, matching what
					// CopyToClipboard writes. Header and type detection are off, so every line
					// becomes a data row, a header line included, and each column holds text to be
					// converted per target column.
					var provider = new ClipboardDataProvider();
					if (provider.CanUseProvider == false) {
						return;
					}

					provider.TextDelimiterChar = '\"';
					provider.SeperatorChar = '\t';
					provider.AutoDetectColumnHeaders = false;
					provider.AutoDetectDataTypes = false;

					var clipTable = provider.Table;
					// Returns only when there are fewer than two columns and no rows at all.
					if (clipTable.Columns.Count < 2 && clipTable.Rows.Count < 1) {
						return;
					}

					// Gilt nur für sichtbare Spalten
					var viewableesortedColumns =
						GridColumns.Where
							(
								gCol => gCol.Column != null && gCol.FlexGridColumn != null && gCol.Visible == true
							).
							OrderBy(gCol => gCol.FlexGridColumn.Index).
							ToList();

					// Clipboard columns map by position: the i-th clipboard column goes to the
					// i-th visible grid column that has a data Column, in grid index order.
					// Example: 3 clipboard columns and 5 such grid columns fill the first three;
					// extra clipboard columns are ignored.
					if (viewableesortedColumns.Count < 1) {
						return;
					}

					// BeginSetData and the batch update are nested and each is closed in its own
					// finally.
					this.BeginSetData();
					try {
						BlockNextSelectionUpdate = true;
						var filter = Filter;
						filter.BeginDataBatchUpdate();
						try {
							foreach (DataRow dr in clipTable.Rows) {
								// Each clipboard line becomes one AddNew row, committed through
								// ICancelAddNew.EndNew at its row index once its cells are set.
								var newRow = (DataSourceRow)Filter.AddNew();
								for (int i = 0; i < clipTable.Columns.Count && i < viewableesortedColumns.Count; i++) {
									var propDesc = (ColumnPropertyDescriptor)Filter.Columns[viewableesortedColumns[i].Name]
										.PropertyDescriptor;

									if (!propDesc.IsReadOnly) {
										try {
											// Read-only columns are skipped. A value that
											// Convert.ChangeType cannot convert, such as "abc"
											// into an int column, is dropped, and paste continues
											// with the next cell.
											propDesc.SetValue(newRow, Convert.ChangeType(dr[i], propDesc.PropertyType));
										}
										catch {
										}
									}
								}
								((System.ComponentModel.ICancelAddNew)Filter).EndNew(newRow.RowIndex);
							}
						}
						finally {
							filter.EndDataBatchUpdate();
						}
					}
					finally {
						this.EndSetData();
					}

					#region Scrollen - Ziel sichtbar machen

					// Versuch den Fukus auf der letzten Zeile zu haben

					Grid.Row = -1;
					// Resetting Row to -1 first makes the move to the last row a real change even
					// when the cursor was already there.
					Grid.Row = Grid.Rows.Count - 1;

					#endregion
				}
				catch (Exception ex) {
					TraceHelper.DisplayError(this.ToIWindow(), ex);
				}
			}
		}

		public int HeaderRowCount {
			get {
				// First data row index. Example: 1 fixed and 2 frozen rows put the data start at
				// 3; selection and copy use it as their lower bound.
				return m_Grid.Rows.Fixed + m_Grid.Rows.Frozen;
			}
		}

		public int HeaderColCount {
			get {
				return m_Grid.Cols.Fixed;
			}
		}

		/// <summary>
		/// Last hit-tested hover cell; both are set to -1 after the pointer leaves the grid.
		/// </summary>
		public int MouseHoverRow2 {
			get; private set;
		}
		public int MouseHoverCol2 {
			get; private set;
		}

		/// <summary>
		/// MouseHoverChanged fires only when the row or column actually differs, and it carries
		/// both old and new values.
		/// </summary>
		protected void SetMouseHover(int row, int col) {
			int oldRow = this.MouseHoverRow2;
			int oldCol = this.MouseHoverCol2;

			if (row == oldRow && col == oldCol) {
				return;
			}

			this.MouseHoverRow2 = row;
			this.MouseHoverCol2 = col;

			if (MouseHoverChanged != null) {
				MouseHoverChanged(this, new GridMouseHoverChangedArgs(oldRow, row, oldCol, col));
			}
		}

		/// <summary>
		/// Ereignis wird ausgelöst wenn die Maus-Hover-Zeile oder Spalte verändert wurde.
		/// </summary>
		[Category("Action")]
		public event EventHandler<GridMouseHoverChangedArgs> MouseHoverChanged;

		private void m_Grid_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
			m_CurrentMousePosition = e.Location;

			HitTestInfo htInfo = m_Grid.HitTest(e.X, e.Y);

			SetMouseHover(htInfo.Row, htInfo.Column);
		}

		private void m_Grid_MouseLeave(object sender, EventArgs e)
		{
			// MouseLeave can fire while the pointer is still inside the grid's client area, for
			// example over a child control. Only a real exit resets the tooltip column and the
			// hover cell.
			Point pp = Control.MousePosition;
			pp = m_Grid.PointToClient(pp);

			if (m_Grid.ClientRectangle.Contains(pp)) {
				return;
			}

			this._toolTipLastShownCol = -1;

			SetMouseHover(-1, -1);
		}

		/// <summary>
		/// Wenn Statistk verwendet wird, dann wird das Laden verlangsamt. Durch abschalten kann das Anzeigeverhalten optimiert werden.
		/// </summary>
		public bool UseStatistk { get { return m_UseStatistik; } set { m_UseStatistik = value; } }
	}
}
