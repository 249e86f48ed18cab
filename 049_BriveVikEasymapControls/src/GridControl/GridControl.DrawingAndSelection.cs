/*
 * Sorts, freezes, hides, paints and selects rows of a C1FlexGrid wrapped by this user control, and
 * raises the matching notifications. Each user-visible change is wrapped in
 * FireBeginUpdate/FireEndUpdate so listeners can group it. FireEndUpdate also refreshes the data
 * columns before notifying. Right clicks store currentContextColumn/currentContextRow, which the
 * context menu handlers and the settings dialog read later. Selection changes made in code are
 * wrapped in SuspendSelectionChanged/ResumeSelectionChanged, and the click handler reads that
 * counter before it transfers a selection to row marks. Painting caches one computed style per row
 * in _LastOwnerDrawRow/_LastOwnerDrawStyle, and corner clicks cycle through _LastSelectAllAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

using System.Threading;
using System.Timers;

using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Xml.XPath;
using System.Xml.Xsl;

using C1.Win.C1FlexGrid;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.CommandSupport;

using BriveVik.Data.Providers;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;

using BriveVik.Data.Common.Winforms;

using BriveVik.Easymap.Controls;

using BriveVik.Undo;

using Application = System.Windows.Forms.Application;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace BriveVik.Easymap.Controls.GridControl
{
	public partial class GridControl : LTComponentUserControl, ICommandSupport, IUpdateSupport, IFireUpdateSupport, IIconProvider
	{
		#region Sorting

		/// <summary>
		/// Column 0 is the row header column, so indexes below 1 are ignored. Asking again for the
		/// sort the column already has removes the sort, which makes the call a toggle. For
		/// example, two calls with 3 first sort ascending and save 3, then remove the sort and save
		/// -1. savedSortedColumn always ends as the sorted column or -1.
		/// </summary>
		public void SortColumnAsc(int columnIndex)
		{
			if (columnIndex < 1 || !AllowSorting)
			{
				return;
			}
			// The finally block raises the matching FireEndUpdate on the toggle-off return as well
			// as on the normal path.
			FireBeginUpdate(locTextTabelleSortieren);
			try
			{
				if (m_Grid.SortColumn != null && m_Grid.SortColumn.SafeIndex == columnIndex && m_Grid.SortColumn.Sort == SortFlags.Ascending)
				{
					// Removing the sort from Filter restores the data order. Resetting
					// SortColumn.Sort afterwards clears the column's sort state in the grid.
					Filter.RemoveSort();
					if (m_Grid.SortColumn != null)
					{
						m_Grid.SortColumn.Sort = SortFlags.None;
					}
					m_Grid.Invalidate();
					savedSortedColumn = -1;
					return;
				}
				m_Grid.Sort(SortFlags.Ascending, columnIndex);
				m_Grid.Invalidate();
				savedSortedColumn = columnIndex;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		/// <summary>
		/// Mirrors SortColumnAsc for descending order. A descending request on a column sorted
		/// ascending re-sorts that column descending rather than clearing the sort.
		/// </summary>
		public void SortColumnDesc(int columnIndex)
		{
			if ((columnIndex < 1) || !AllowSorting)
			{
				return;
			}
			FireBeginUpdate(locTextTabelleSortieren);
			try
			{
				if ((m_Grid.SortColumn != null) && (m_Grid.SortColumn.SafeIndex == columnIndex) && (m_Grid.SortColumn.Sort == SortFlags.Descending))
				{
					Filter.RemoveSort();
					if (m_Grid.SortColumn != null)
					{
						m_Grid.SortColumn.Sort = SortFlags.None;
					}
					m_Grid.Invalidate();
					savedSortedColumn = -1;
					return;
				}
				m_Grid.Sort(SortFlags.Descending, columnIndex);
				m_Grid.Invalidate();
				savedSortedColumn = columnIndex;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		#endregion // Sorting

		#region IGridControl-Members

		private void mnuSortAsc_Click(object sender, EventArgs e)
		{
			// currentContextColumn is set by a right click and is -1 after a right click outside
			// cells, in which case the column check in SortColumnAsc turns this into a no-op.
			SortColumnAsc(currentContextColumn);
		}

		private void mnuSortDesc_Click(object sender, EventArgs e)
		{
			SortColumnDesc(currentContextColumn);
		}

		/// <summary>
		/// Hides the column last right-clicked. Column 0 and the -1 "no column" value are skipped.
		/// </summary>
		private void mnuHide_Click(object sender, EventArgs e)
		{
			if (currentContextColumn < 1)
			{
				return;
			}
			FireBeginUpdate(locTextSpalteAusblenden);
			try
			{
				C1.Win.C1FlexGrid.Column col = m_Grid.Cols[currentContextColumn];
				col.Visible = false;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		/// <summary>
		/// Freezes every scrolling column up to and including the context column. Cols.Frozen
		/// counts columns after the fixed ones, hence SafeIndex + 1 - Fixed. For example, with
		/// Fixed = 1 and column 4 the result is Frozen = 4, so columns 1 to 4 stay in place.
		/// </summary>
		private void mnuFix_Click(object sender, EventArgs e)
		{
			if (currentContextColumn < 1)
			{
				return;
			}
			C1.Win.C1FlexGrid.Column col = m_Grid.Cols[currentContextColumn];
			// Columns that lie inside the header columns are not frozen. For example, with
			// HeaderColCount 2, column 1 gives 2 >= 2 and returns.
			if (HeaderColCount >= col.SafeIndex + 1)
			{
				return;
			}
			FireBeginUpdate(locTextSpalteFixieren);
			try
			{
				m_Grid.Cols.Frozen = col.SafeIndex + 1 - m_Grid.Cols.Fixed;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		/// <summary>
		/// Unfreezing always resets to zero frozen columns, whichever column was clicked.
		/// </summary>
		private void mnuUnfix_Click(object sender, EventArgs e)
		{
			FireBeginUpdate(locTextSpaltenfixierungAufheben);
			try
			{
				m_Grid.Cols.Frozen = 0;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		#endregion // IGridControl-Members

		#region Settings for the Grid
		public event EventHandler SettingsDialogCanceled;
		public event EventHandler SettingsDialogFinished;
		public event EventHandler<SettingsDialogQueryShowEventArgs> SettingsDialogQueryShow;

		/// <summary>
		/// SettingsDialogQueryShow lets a subscriber adjust the dialog or cancel it. On cancel the
		/// dialog is disposed and no update or finish events are raised. Otherwise the modal dialog
		/// runs between begin and end update, and then Finished or Canceled is raised depending on
		/// the result.
		/// </summary>
		public void ShowPropertiesDialog()
		{
			frmSettings settingsDialog = new frmSettings(this);
			settingsDialog.Caption = Caption;
			settingsDialog.CurrentColumnIndex = currentContextColumn;

			if (SettingsDialogQueryShow != null)
			{
				var queryArgs = new SettingsDialogQueryShowEventArgs();
				queryArgs.SettingsDialog = settingsDialog;
				SettingsDialogQueryShow(this, queryArgs);
				if (queryArgs.Cancel)
				{
					settingsDialog.Dispose();
					settingsDialog = null;
					return;
				}
			}

			FireBeginUpdate(locTextTabelleneinstellungen);
			if (settingsDialog.ShowDialog(this) != DialogResult.OK)
			{
				FireEndUpdate();
				if (SettingsDialogCanceled != null)
				{
					SettingsDialogCanceled(this, EventArgs.Empty);
				}
			}
			else
			{
				FireEndUpdate();
				if (SettingsDialogFinished != null)
				{
					SettingsDialogFinished(this, EventArgs.Empty);
				}
			}
			// Columns and the sum row are refreshed after both OK and cancel, before the dialog is
			// disposed.
			UpdateColumns();
			UpdateSumRow();
			settingsDialog.Dispose();
		}
		#endregion

		#region IFireUpdateSupport Members

		/// <summary>
		/// Tritt ein, wenn die Tabelle verändert wird.
		/// </summary>
		public event BeginUpdateEventHandler BeginUpdate;

		/// <summary>
		/// The string names the pending change, e.g. a localized sort or column text, for listeners
		/// such as an undo history.
		/// </summary>
		public void FireBeginUpdate(String name)
		{
			if (BeginUpdate != null)
			{
				BeginUpdate(this, new BeginUpdateEventArgs(name));
			}
		}

		/// <summary>
		/// Tritt ein, wenn von der Tabelle aus das Veränderung durchgeführt wird und nicht beendet wurde.
		/// </summary>
		/// <remarks>
		/// Wird über die IUpdateSupport-Schnittstelle verwendet
		/// </remarks>
		public event EventHandler EndUpdate;

		/// <summary>
		/// UpdateDataColumns runs before EndUpdate handlers, so they see refreshed columns. The
		/// explicit interface version below only raises the event.
		/// </summary>
		public void FireEndUpdate()
		{
			UpdateDataColumns();
			if (EndUpdate != null)
			{
				EndUpdate(this, EventArgs.Empty);
			}
		}

		void IFireUpdateSupport.FireBeginUpdate(BeginUpdateEventArgs e)
		{
			if (BeginUpdate != null)
			{
				BeginUpdate(this, e);
			}
		}

		void IFireUpdateSupport.FireEndUpdate(EventArgs e)
		{
			if (EndUpdate != null)
			{
				EndUpdate(this, e);
			}
		}

		#endregion // IFireUpdateSupport-Members

		#region Grid-Events
		/// <summary>
		/// Only the back color is compared with the Normal style. A cell already recoloured by row
		/// state therefore counts as non-default.
		/// </summary>
		private bool IsDefaultCellStyle(CellStyle style)
		{
			return (style.BackColor == m_Grid.Styles.Normal.BackColor);
		}

		/// <summary>
		/// The style's fore and back colors are restored in finally, so changes made for this cell
		/// do not stay on the style object used for later cells.
		/// </summary>
		private void m_Grid_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
		{
			Color oldForeColor = e.Style.ForeColor;
			Color oldBackColor = e.Style.BackColor;
			try
			{
				// Header row cells use the fixed font and let the column's handler draw the
				// header. They then end at the header check below.
				if (e.Row == 0)
				{
					e.Style.Font = m_Grid.Styles.Fixed.Font;
					var gridColumn = m_GridColumns[e.Col];
					((IGridColumnHandler)gridColumn.ColumnHandler).HandleDrawHeaderCell(sender, e);
				}

				// The row header cell shows the selection color. The current row gets an arrow
				// glyph drawn over a background filled inside the border, so the border painted by
				// DrawCell(Border) stays visible.
				if (e.Col == 0 && e.Row >= HeaderRowCount)
				{
					var selected = m_Grid.Rows[e.Row].Selected;
					e.Style.BackColor = selected ? _StyleRowSelected.BackColor : m_Grid.Styles.Fixed.BackColor;

					// Wenn es die aktuelle Row ist, dann Pfeil anzeigen.
					if (m_Grid.Row == e.Row)
					{
						e.Handled = true;
						e.DrawCell(DrawCellFlags.Border);
						using (SolidBrush backBrush = new SolidBrush(e.Style.BackColor))
						{
							e.Graphics.FillRectangle(backBrush, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - e.Style.Border.Width, e.Bounds.Height - e.Style.Border.Width));
						}
						using (Font pFont = new Font("Segoe UI Symbol", 8f, GraphicsUnit.Point))
						{
							TextRenderer.DrawText(e.Graphics,
								"▶", pFont, e.Bounds, e.Style.ForeColor,
								TextFormatFlags.NoClipping | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
						}
					}
					else
					{
						e.DrawCell();
					}
				}

				#region Eigentliche Zellen zeichnen
				// Header rows and header columns are finished here. Only data cells get row-state
				// colors and handler drawing.
				if (e.Row < HeaderRowCount || e.Col < HeaderColCount)
				{
					return;
				}
				else
				{
					try
					{
						bool isFrozenCell = e.Col >= m_Grid.Cols.Fixed && e.Col < m_Grid.Cols.Fixed + m_Grid.Cols.Frozen;
						// The row-state lookup runs only when the row differs from the last
						// painted row or nothing is cached yet. Later cells of the same row reuse
						// _LastOwnerDrawStyle.
						if (e.Row != _LastOwnerDrawRow || _LastOwnerDrawStyle == null)
						{
							var selected = m_Grid.Rows[e.Row].Selected;
							e.Style.BackColor = selected ? _StyleRowSelected.BackColor : m_Grid.Styles.Normal.BackColor;
							_LastOwnerDrawStyle = selected ? _StyleRowSelected : m_Grid.Styles.Normal;
							_LastOwnerDrawRow = e.Row;

							if (Filter != null)
							{
								BriveVik.Data.Common.Column stateColumn = Filter.Columns.RowStateColumn();
								if (stateColumn != null)
								{
									// DataIndex maps the grid row to its position in Filter. A
									// negative value means the row has no data item, so it keeps
									// the normal or selected color.
									var dataRowIndex = m_Grid.Rows[e.Row].DataIndex;
									if (dataRowIndex >= 0)
									{
										object value = Filter[dataRowIndex];
										object rowStateValue = stateColumn.PropertyDescriptor.GetValue(value);
										if (rowStateValue is RowState)
										{
											var rowState = (RowState)rowStateValue;
											// Unmarked rows get HighlightTrue when highlighted Yes
											// and HighlightTri when highlighted Tri. Marked rows
											// (Yes or Tri) get SelectedHighlightTrue or
											// SelectedHighlightTri if highlighted in any way,
											// otherwise SelectedTrue or SelectedTri. All other
											// cases keep the selection-based style.
											RowStateValue hightlightState = rowState.GetRowState(RowStateType.Highlighted);
											RowStateValue selectState = rowState.GetRowState(RowStateType.Marked);
											TriState modifyState = TriState.No;

											if (modifyState == TriState.Yes)
											{
												_LastOwnerDrawStyle = _StyleModified;
											}
											else if (selectState == TriState.No)
											{
												if (hightlightState == TriState.Yes && selectState == TriState.No)
												{
													_LastOwnerDrawStyle = _StyleHighlightTrue;
												}
												else if (hightlightState == TriState.Tri)
												{
													_LastOwnerDrawStyle = _StyleHighlightTri;
												}
											}
											else
											{
												// Selektierte Zeile
												if (hightlightState != TriState.No)
												{
													if (selectState == TriState.Yes)
													{
														_LastOwnerDrawStyle = _StyleSelectedHighlightTrue;
													}
													else
													{
														_LastOwnerDrawStyle = _StyleSelectedHighlightTri;
													}
												}
												else
												{
													if (selectState == TriState.Tri)
													{
														_LastOwnerDrawStyle = _StyleSelectedTri;
													}
													else if (selectState == TriState.Yes)
													{
														_LastOwnerDrawStyle = _StyleSelectedTrue;
													}
												}
											}
											// The row-state style is applied only when the state
											// column holds a RowState.
											e.Style.BackColor = _LastOwnerDrawStyle.BackColor;
										}
									}
								}
							}
						}
						else
						{
							// Verwende den alten (letzten) Style:
							e.Style.BackColor = _LastOwnerDrawStyle.BackColor;
						}
						// Frozen cells get the frozen color only while their back color still
						// equals the Normal style, so row-state and selection colors win over it.
						if (isFrozenCell && IsDefaultCellStyle(e.Style))
						{
							e.Style.BackColor = m_Grid.Styles.Frozen.BackColor;
						}
						#region Berechnen der Foreground-Color
						// GetBrightness yields a 0 to 1 lightness. When both background and text
						// are at least 0.6, each RGB channel of the text is inverted. For example,
						// white (255,255,255) becomes black (0,0,0) on a light row.
						if (e.Style.BackColor.GetBrightness() >= 0.6f)
						{
							if (e.Style.ForeColor.GetBrightness() >= 0.6f)
							{
								e.Style.ForeColor = Color.FromArgb(255 - e.Style.ForeColor.R, 255 - e.Style.ForeColor.G, 255 - e.Style.ForeColor.B);
							}
						}
						#endregion // Berechnen der Foreground-Color
					}
					catch (Exception ex)
					{
						// A failure while choosing colors is traced, and the cell is still drawn
						// with whatever colors were set.
						TraceHelper.TraceError(ex, true);
					}
					try
					{
						// The column handler may draw the cell itself by setting Handled.
						// Otherwise the grid's default drawing runs. If the handler throws, the
						// cell is crossed out in red after tracing.
						GridColumn gridColumn = m_GridColumns[e.Col];
						((IGridColumnHandler)gridColumn.ColumnHandler).HandleDrawCell(sender, e);
						if (!e.Handled)
						{
							e.DrawCell();
						}
						return;
					}
					catch (Exception ex)
					{
						TraceHelper.TraceError(ex, true);
						e.Graphics.DrawLine(Pens.Red, e.Bounds.Left, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
						e.Graphics.DrawLine(Pens.Red, e.Bounds.Left, e.Bounds.Bottom, e.Bounds.Right, e.Bounds.Top);
					}
				}
				#endregion // Eigentliche Zellen zeichnen
			}
			finally
			{
				e.Style.ForeColor = oldForeColor;
				e.Style.BackColor = oldBackColor;
			}
		}

		/// <summary>
		/// m_EditValidating stops nested calls while a validation is running.
		/// </summary>
		private void m_Grid_ValidateEdit(object sender, ValidateEditEventArgs e)
		{
			if (m_EditValidating)
				return;
			m_EditValidating = true;
			try
			{
				GridColumn gridColumn = m_GridColumns[e.Col];
				// For value-type columns an emptied editor stores DBNull in the cell before the
				// column handler validates. An empty input then means "no value" rather than text
				// to convert.
				if (gridColumn.FlexGridColumn.DataType != null && gridColumn.FlexGridColumn.DataType.IsValueType)
				{
					if (m_Grid.Editor != null && string.IsNullOrEmpty(m_Grid.Editor.Text))
					{
						m_Grid.SetData(e.Row, e.Col, DBNull.Value);
					}
				}
				((IGridColumnHandler)gridColumn.ColumnHandler).HandleValidateEdit(sender, e);
			}
			finally
			{
				m_EditValidating = false;
			}
		}

		private void toolStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
		}

		private void gridControl2_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			HitTestInfo ht = m_Grid.HitTest(e.X, e.Y);
		}
		#endregion

		#region Selection methods
		/// <summary>
		/// Setting Row and RowSel to -1 removes both the cursor and the selected range. The call is
		/// skipped once the control is disposed.
		/// </summary>
		public void ClearSelection()
		{
			if (IsDisposed)
				return;
			m_Grid.RowSel = -1;
			m_Grid.Row = -1;
		}

		/// <summary>
		/// Selects from the first data row (HeaderRowCount) to the last row with redraw off and
		/// selection notifications suspended. It then raises SelectionChanged once itself, and
		/// MarkChanged inside EnableMarkChanged/DisableMarkChanged. RangeArgs is filled only when e
		/// is a RangeEventArgs, and null e is accepted.
		/// </summary>
		public void SelectAll(EventArgs e)
		{
			using (new WaitCursor())
			{
				m_Grid.Redraw = false;
				SuspendSelectionChanged();
				try
				{
					m_Grid.Row = HeaderRowCount;
					m_Grid.RowSel = m_Grid.Rows.Count - 1;
				}
				finally
				{
					ResumeSelectionChanged();
					m_Grid.Redraw = true;
				}
				if (SelectionChanged != null)
				{
					SelectionChanged(this, e);
				}

				EnableMarkChanged();
				try
				{
					if (MarkChanged != null)
					{
						MarkChanged(this, new MarkChangedEventArgs { RangeArgs = e as RangeEventArgs, ModifierKeys = Keys.None });
					}
				}
				finally
				{
					DisableMarkChanged();
				}
			}
		}

		/// <summary>
		/// Works like SelectAll but clears cursor and range with -1 before raising the same two
		/// events.
		/// </summary>
		public void DeselectAll(EventArgs e)
		{
			using (new WaitCursor())
			{
				m_Grid.Redraw = false;
				SuspendSelectionChanged();
				try
				{
					m_Grid.Row = -1;
					m_Grid.RowSel = -1;
				}
				finally
				{
					ResumeSelectionChanged();
					m_Grid.Redraw = true;
				}
				if (SelectionChanged != null)
				{
					SelectionChanged(this, e);
				}
				EnableMarkChanged();
				try
				{
					if (MarkChanged != null)
					{
						MarkChanged(this, new MarkChangedEventArgs { RangeArgs = e as RangeEventArgs, ModifierKeys = Keys.None });
					}
				}
				finally
				{
					DisableMarkChanged();
				}
			}
		}

		/// <summary>
		/// Gathers data indexes whose Marked state is not No. If nothing is marked, or the current
		/// selection equals exactly the marked rows, it switches to selecting all and records
		/// SelectAllAction.All. Otherwise it selects exactly the marked rows and raises MarkChanged
		/// without range arguments. For example, with marks {2,5} a selection of {2} becomes {2,5},
		/// while a selection of {2,5} becomes all rows.
		/// </summary>
		public void SelectMarked()
		{
			using (new WaitCursor())
			{
				SuspendSelectionChanged();
				try
				{
					var markIndizes = new List<int>();
					BriveVik.Data.Common.Column stateColumn = Filter.Columns.RowStateColumn();
					if (stateColumn != null)
					{
						for (int i = 0; i < Filter.Count; i++)
						{
							// stateColumn is indexed by data position in Filter, matching the
							// indexes used by SelectedDataRowIndizies.
							var state = (RowState)stateColumn[i];
							var mark = state.GetRowState(RowStateType.Marked);
							if (mark.State != TriState.No)
							{
								markIndizes.Add(i);
							}
						}
					}
					var selectedIndizes = SelectedDataRowIndizies;
					var isAll = true;
					// Equal counts plus containment of each selected index mean the selection
					// equals the marked set.
					if (markIndizes.Count > 0 && selectedIndizes.Length == markIndizes.Count)
					{
						foreach (var index in selectedIndizes)
						{
							if (!markIndizes.Contains(index))
							{
								isAll = false;
								break;
							}
						}
					}
					else if (markIndizes.Count > 0)
					{
						isAll = false;
					}
					if (isAll)
					{
						_LastSelectAllAction = SelectAllAction.All;
						SelectAll(null);
						return;
					}
					BlockNextSelectionUpdate = true;
					SelectedDataRowIndizies = markIndizes.ToArray();
					EnableMarkChanged();
					try
					{
						if (MarkChanged != null)
						{
							MarkChanged(this, new MarkChangedEventArgs { RangeArgs = null, ModifierKeys = Keys.None });
						}
					}
					finally
					{
						DisableMarkChanged();
					}
				}
				finally
				{
					ResumeSelectionChanged();
				}
			}
		}

		/// <summary>
		/// Corner clicks cycle None → marked rows → deselect all → marked rows again. Once
		/// SelectMarked has chosen All, every later corner click selects all rows.
		/// </summary>
		private void SelectCorner()
		{
			switch (_LastSelectAllAction)
			{
				case SelectAllAction.None:
					_LastSelectAllAction = SelectAllAction.Marked;
					SelectMarked();
					break;
				case SelectAllAction.Marked:
					_LastSelectAllAction = SelectAllAction.None;
					DeselectAll(null);
					break;
				case SelectAllAction.All:
					_LastSelectAllAction = SelectAllAction.All;
					SelectAll(null);
					break;
			}
		}

		/// <summary>
		/// rowIndices are grid row indexes, not data indexes. Redraw is restored to its prior
		/// value, so the call can nest inside an outer Redraw = false.
		/// </summary>
		public void SelectRows(IEnumerable<int> rowIndices, Boolean value)
		{
			Boolean oldRedraw = m_Grid.Redraw;
			m_Grid.Redraw = false;
			try
			{
				foreach (Int32 index in rowIndices)
				{
					m_Grid.Rows[index].Selected = value;
				}
			}
			finally
			{
				m_Grid.Redraw = oldRedraw;
			}
		}

		/// <summary>
		/// A plain left click on the corner runs the corner cycle when any row exists below the
		/// header row. On a column header it makes that column current and checks for a header
		/// click. On a row header it moves the cursor row. Outside all cells it deselects
		/// everything. A click that ends a column resize only clears the resize flag.
		/// </summary>
		private void gridControl2_MouseClick(object sender, MouseEventArgs e)
		{
			HitTestInfo ht = m_Grid.HitTest(e.X, e.Y);
			if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None)
			{
				if (!m_ResizingColumnWidth)
				{
					if (ht.Row == 0 && ht.Column == 0)
					{
						if (m_Grid.Rows.Count > 1)
						{
							SelectCorner();
						}
					}
					else if (ht.Row == 0 && ht.Column > 0)
					{
						m_Grid.Col = ht.Column;
						HandleColumnHeaderClick(ht, e);
					}
					else if (ht.Row > 0 && ht.Column == 0)
					{
						// The cursor moves unless the click hits the far end of a multi-row range,
						// which keeps that range intact.
						if (m_Grid.RowSel != ht.Row || m_Grid.Row == m_Grid.RowSel)
						{
							m_Grid.Row = ht.Row;
							m_Grid.Col = 0;
						}
					}
					else if (ht.Row < 0 || ht.Column < 0)
					{
						DeselectAll(e);
					}
				}
				else
				{
					m_ResizingColumnWidth = false;
				}
			}
			// Left clicks on data cells, with any modifier keys, copy the selection into row
			// marks. This is skipped while selection notifications are suspended, after a resize,
			// or when the selection already changed before the click.
			if (e.Button == MouseButtons.Left && !_SelChangeBeforeClick && !m_ResizingColumnWidth && ht.Row >= HeaderRowCount && ht.Column >= HeaderColCount && m_SuspendSelectionChanged <= 0)
			{
				TransferSelectionToMark(this, ht.Row);
			}

			// A right click hides the statistics tooltip and remembers the click point for the
			// context menu.
			if (e.Button == MouseButtons.Right && !m_ResizingColumnWidth)
			{
				timerShowStatistik.Stop();
				SetStatistikToolTip2(null, Point.Empty);
				m_ptContextMenu = new Point(e.X, e.Y);
				if (ht.Row == 0 && ht.Column > 0)
				{
					m_Grid.Redraw = false;
					SuspendSelectionChanged();
					try
					{
						currentContextColumn = ht.Column;
						currentContextRow = ht.Row;
						List<Int32> selectedRows = new List<Int32>();
						foreach (Row row in m_Grid.Rows)
						{
							if (row.Selected)
							{
								selectedRows.Add(row.Index);
							}
						}
						// Setting the current column happens between recording and re-applying the
						// selected rows, so the row selection survives the column change.
						m_Grid.Col = ht.Column;
						SelectRows(selectedRows, true);
					}
					finally
					{
						ResumeSelectionChanged();
						m_Grid.Redraw = true;
					}
				}
				else if ((ht.Row > 0 || ht.Row == -1) && ht.Column > 0)
				{
					SuspendSelectionChanged();
					Boolean wasRowSelected = false;
					try
					{
						var selectedRowIndizes = SelectedRowIndizies;
						m_Grid.Redraw = false;
						try
						{
							currentContextRow = ht.Row;
							currentContextColumn = ht.Column;
							wasRowSelected = (ht.Row > 0) ? m_Grid.Rows[ht.Row].Selected : false;
						}
						finally
						{
							m_Grid.Redraw = true;
						}
						m_Grid.Select(ht.Row, ht.Column, false);
						if (wasRowSelected)
						{
							SelectRows(selectedRowIndizes, true);
						}
					}
					finally
					{
						ResumeSelectionChanged();
					}
					mnuColumnHeader.Show(m_Grid, e.X, e.Y);
					// If the clicked row was not selected before, its selected flag is cleared so
					// the right click does not leave it selected.
					if (!wasRowSelected && m_Grid.Row > 0)
					{
						m_Grid.Rows[m_Grid.Row].Selected = false;
					}
				}
				else
				{
					// Clicks elsewhere reset the context to -1, which the menu handlers treat as
					// "no column".
					currentContextColumn = -1;
					currentContextRow = -1;
				}
			}
		}

		/// <summary>
		/// Forwards a header click to the column handler only for a real data column, a mouse
		/// movement of at most 6 px since mouse down, and a point away from the column edges.
		/// </summary>
		private void HandleColumnHeaderClick(HitTestInfo info, MouseEventArgs e)
		{
			if (((info.Column <= 0) || (info.Column >= m_Grid.Cols.Count)))
			{
				return;
			}
			if (Math.Abs(m_MouseDownPoint.X - e.X) > 6 || Math.Abs(m_MouseDownPoint.Y - e.Y) > 6)
			{
				return;
			}
			C1.Win.C1FlexGrid.Column column = m_Grid.Cols[info.Column];
			// Fixed and frozen columns do not scroll, so only scrolling columns add
			// ScrollPosition.X to place the right edge in client coordinates.
			int offset = ((m_Grid.Cols.Fixed + m_Grid.Cols.Frozen) > info.Column) ? 0 : m_Grid.ScrollPosition.X;
			int xResize = (int)(column.Right + offset) - e.X;
			// xResize is the distance from the click to the column's right edge, and it must lie
			// within 3..Width-4. For example, with width 100 and right edge 300, a click at x =
			// 298 gives 2 and is taken as the resize grip, while x = 250 gives 50 and is
			// forwarded.
			if (xResize > (column.Width - 4) || xResize < 3)
			{
				return;
			}
			var gridColumn = m_GridColumns[column];
			((IGridColumnHandler)gridColumn.ColumnHandler).HandleColumnHeaderClick(this, e);
		}

		public int FindRow(string text, int rowStart, int col, bool caseSensitive, bool fullMatch, bool wrap)
		{
			return m_Grid.FindRow(text, rowStart, col, caseSensitive, fullMatch, wrap);
		}

		/// <summary>
		/// Returns -1 for an unknown column name, otherwise the grid's column index including fixed
		/// columns.
		/// </summary>
		public int GetColumnIndex(string ColumnName)
		{
			if (!GridColumns.Contains(ColumnName))
			{
				return -1;
			}
			return GridColumns[ColumnName].FlexGridColumn.Index;
		}

		#endregion // GridEvents

		#region SelectionChanged

		public event EventHandler SelectionChanged;

		/// <summary>
		/// A counter rather than a flag, so nested suspend/resume pairs work. Interlocked keeps the
		/// increments atomic.
		/// </summary>
		public void SuspendSelectionChanged()
		{
			Interlocked.Increment(ref m_SuspendSelectionChanged);
		}

		public void ResumeSelectionChanged()
		{
			// The count is clamped at zero, so a surplus Resume cannot make a later Suspend
			// ineffective.
			int n = Interlocked.Decrement(ref m_SuspendSelectionChanged);
			if (n <= 0)
			{
				m_SuspendSelectionChanged = 0;
			}
		}

		public bool SelectionChangeSuspended
		{
			get
			{
				return (m_SuspendSelectionChanged > 0);
			}
		}

		#endregion // SelectionChanged
	}
}
