/*
 * Provides the grid's hover tooltips, the row add, delete and move commands of the binding
 * navigator, per-column edit event routing, cell and row error text, mark-change toggling around
 * mouse and key input, autosize overrides and the building of the filter expression. The hover
 * handler records the last hovered data cell and restarts timerShowStatistik; the timer tick and
 * the statistics tooltip's Popup check that record against the current hover cell. Statistics text
 * is built by CalcStatistikForColumnUnchecked from a Statistik computed over bindingSource1 and
 * the selected rows. Most FlexGrid edit, combo, button and selection events look up the GridColumn
 * for the event's column and forward to its IGridColumnHandler. BuildColumnFilter joins the column
 * filters with AND, and ApplyColumnFilter adds the filter mode and stores the result in
 * InternalFilterExpression.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.ComponentModel;

using BriveVik.Common;
using BriveVik.Common.Logging;


namespace BriveVik.Easymap.Controls.GridControl
{
    using TriState = BriveVik.Data.Common.Columns.RowState.TriState;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;
    using System.Linq;
    using BriveVik.Common;
    using BriveVik.Common.Logging;
    using BriveVik.Data.Common;
    using BriveVik.Data.Common.Columns.RowState;
    using BriveVik.Data.Common.Exceptions;
    using BriveVik.Data.Statistik;
    using BriveVik.Data.FormatSettings;
    using BriveVik.Common.Graphics;
    using BriveVik.Drawing;
    using Color = System.Drawing.Color;
    using Font = System.Drawing.Font;
    using Point = System.Drawing.Point;
    using SizeF = System.Drawing.SizeF;

    using BriveVik.Charts;

    public partial class GridControl : BriveVik.Common.Controls.ComponentModel.LTComponentUserControl,
        BriveVik.Common.CommandSupport.ICommandSupport,
        BriveVik.Common.Hierarchy.IUpdateSupport,
        BriveVik.Common.Hierarchy.IFireUpdateSupport,
        BriveVik.Common.Graphics.IIconProvider
    {
        #region Statistik ToolTips


        /// <summary>
        /// Wraps CalcStatistikForColumnUnchecked and turns any exception into the fixed text
        /// "#FEHLER", so a tooltip caller always gets a string back.
        /// </summary>
        public string CalcStatistikForColumn(int nCol, Statistik statistik = null, bool noTitle = false)
        {
            try
            {
                return CalcStatistikForColumnUnchecked(nCol, statistik, noTitle);
            }
            catch
            {
                return "#FEHLER";
            }
        }

        /// <summary>
        /// Builds the statistics text for grid column nCol. Name, caption, converter and type come
        /// from GridColumns; a column before HeaderColCount leaves list null and so yields an empty
        /// string. With no Statistik passed in, one is created from bindingSource1. Double and
        /// float results with at least one value use the numeric template, and everything else gets
        /// the value count plus the most frequent value.
        /// </summary>
        public string CalcStatistikForColumnUnchecked(int nCol, Statistik statistik = null, bool noTitle = false)
        {
            int t1 = Environment.TickCount;

            string name = null;
            string caption = null;
            string dataType = null;
            System.ComponentModel.TypeConverter typeConverter = null;
            ITypedList list = null;
            int[] indizies = null;
            int actualCol = -1;

            actualCol = nCol;

            if (actualCol >= this.HeaderColCount)
            {
                var col = this.GridColumns[actualCol];

                name = col.Name;
                caption = col.Caption;
                typeConverter = col.TypeConverter;
                dataType = col.DataType.Name;

                // Without a precomputed Statistik, only string and primitive column types are
                // summarized. A DateTime or decimal column returns empty here, because neither
                // type counts as primitive.
                if (statistik == null && col.DataType != typeof(string) && !col.DataType.IsPrimitive)
                {
                    return String.Empty;
                }

                list = this.bindingSource1;
                indizies = this.SelectedDataRowIndizies;
            }

            // Also covers header columns, where list was never set, and column 0.
            if (actualCol <= 0 || list == null)
            {
                return String.Empty;
            }


            // The StringConverter fallback means the ConvertToString calls below always have a
            // converter.
            if (typeConverter == null)
            {
                typeConverter = new System.ComponentModel.StringConverter();
            }
            // A DoubleConverter is swapped for a FliesskommazahllFormatSetting instance, which
            // then formats the sum, mean, minimum and maximum below.
            if (typeConverter is System.ComponentModel.DoubleConverter)
            {
                typeConverter = new FliesskommazahllFormatSetting();
            }

            // Selected rows are passed to Statistik.Create only when more than one is selected.
            // For example, indices {3} give null, while {3, 7} are passed on.
            Statistik stat = statistik == null
                ? Statistik.Create(list, name, (indizies != null && indizies.GetLength(0) > 1 ? indizies : null), false)
                : statistik;

            StringBuilder sb = new StringBuilder();

            // Caption followed by a blank line as a heading, unless the caller asks for noTitle.
            if (!noTitle && !string.IsNullOrEmpty(caption))
            {
                sb.Append(caption);
                sb.Append("\n\n");
            }

            // An int column, or a double column with zero values, falls to the else branch and
            // shows only the count and the most frequent value.
            if ((stat.DataType == typeof(double) || stat.DataType == typeof(float)) && stat.AnzahlDatenwerte > 0)
            {
                // The template receives five arguments: count, sum, mean, minimum and maximum, and
                // the last four are passed through the type converter.
                sb.Append(String.Format((string)locTextStatistikNumerisch,
                    stat.AnzahlDatenwerte,
                    typeConverter.ConvertToString(stat.Summe),
                    typeConverter.ConvertToString(stat.Mittelwert),
                    typeConverter.ConvertToString(stat.Minimum),
                    typeConverter.ConvertToString(stat.Maximum)
                    ));
            }
            else
            {
                sb.Append(String.Format((string)locTextStatistikString1, stat.AnzahlDatenwerte));

                if (stat.HaeufigsterWert != null)
                {
                    // A non-string most frequent value is turned into text and written back into
                    // stat.HaeufigsterWert, so a Statistik passed in by the caller is changed as
                    // well.
                    if (!(stat.HaeufigsterWert is string))
                    {
                        if (typeConverter != null)
                        {
                            stat.HaeufigsterWert = typeConverter.ConvertToString(stat.HaeufigsterWert);
                        }
                        else
                        {
                            stat.HaeufigsterWert = stat.HaeufigsterWert.ToString();
                        }
                    }

                    // Long values are cut to 35 characters plus "...". A 50-character value
                    // becomes 38 characters.
                    if (((string)stat.HaeufigsterWert).Length > 35)
                    {
                        stat.HaeufigsterWert = ((string)stat.HaeufigsterWert).Remove(35) + "...";
                    }

                    sb.Append(String.Format((string)locTextStatistikString2, stat.HaeufigsterWert));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The timer is stopped first, so each Start gives exactly one tick. The tick acts only
        /// while the hover is still on the data cell that the hover handler recorded. It stores the
        /// column in _toolTipLastShownCol, so a later tick for the same column returns early.
        /// </summary>
        private void timerShowStatistik_Tick(object sender, EventArgs e)
        {
            this.timerShowStatistik.Stop();

            int actualCol = this.MouseHoverCol2;

            if (_lastStatistikCol < 1 || _lastStatistikRow < 1 ||
                _lastStatistikCol != actualCol || _lastStatistikRow != this.MouseHoverRow2)
            {
                return;
            }

            if (_toolTipLastShownCol == actualCol)
                return;

            _toolTipLastShownCol = actualCol;
        }

        /// <summary>
        /// Cancels the statistics tooltip when no data cell is recorded, or when the mouse has
        /// moved away from the recorded cell.
        /// </summary>
        private void toolTipStatistik_Popup(object sender, PopupEventArgs e)
        {
            if (_lastStatistikCol < 1 || _lastStatistikRow < 1 ||
                _lastStatistikCol != this.MouseHoverCol2 || _lastStatistikRow != this.MouseHoverRow2)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Statistik ToolTips


        /// <summary>
        /// Shows the caption tooltip for 6000 ms at pt, relative to the grid; a null or empty text
        /// hides it instead. Any exception is swallowed, so tooltip failures never reach the hover
        /// handler.
        /// </summary>
        private void SetHeaderToolTip(string s, Point pt)
        {
            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    toolTipHeader.Show(s, this.Grid, pt, 6000);
                }
                else
                {
                    toolTipHeader.Hide(this.Grid);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as SetHeaderToolTip, for the statistics tooltip.
        /// </summary>
        private void SetStatistikToolTip2(string s, Point pt)
        {
            try
            {
                if (!string.IsNullOrEmpty(s))
                {
                    toolTipStatistik.Show(s, this.Grid, pt, 6000);
                }
                else
                {
                    toolTipStatistik.Hide(this.Grid);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Header-row hovers at or after HeaderColCount show the caption as a tooltip when it is
        /// wider than the column. Data-row hovers, when statistics are enabled, record the cell and
        /// restart the delay timer.
        /// </summary>
        private void GridControl_MouseHoverChanged(object sender, GridMouseHoverChangedArgs e)
        {
            // Leaving the header row, or hovering outside any column, hides the caption tooltip.
            if (e.NewRow != 0 || e.NewCol < 0)
            {
                SetHeaderToolTip(null, Point.Empty);
            }

            if (e.NewRow == 0 && e.NewCol >= this.HeaderColCount)
            {
                // Work is done only when the hovered cell changes, so resting inside the same
                // header cell keeps the current tooltip.
                if (e.RowChanged || e.ColChanged)
                {
                    SetStatistikToolTip2(null, Point.Empty);
                    timerShowStatistik.Stop();

                    // Grid location for this column

                    C1.Win.C1FlexGrid.Column col = Grid.Cols[e.NewCol];

                    // A Graphics object is needed for MeasureString; the using block disposes of
                    // it.
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        Font font = col?.StyleDisplay?.Font;

                        if (font != null)
                        {
                            SizeF sizeC = graphics.MeasureString(col.Caption, font);

                            {
                                var colHandler = GridColumns[col];
                                // Padding comes from the column handler's AutoSizeExtraWidth, or
                                // is 10 when unavailable. A caption measuring 80 with padding 10
                                // in an 85-wide column gives 85 < 90, so the tooltip shows; at
                                // width 95 it hides.
                                int colPadding = colHandler?.ColumnHandler?.AutoSizeExtraWidth ?? 10;
                                
                                if (col.WidthDisplay < sizeC.Width + colPadding)
                                {
                                    // Columns at or after the fixed plus frozen count add
                                    // Grid.ScrollPosition.X; fixed and frozen columns use 0
                                    // because they do not scroll.
                                    int sx = (Grid.Cols.Fixed + Grid.Cols.Frozen) <= e.NewCol ? Grid.ScrollPosition.X : 0;
                                    // The tooltip is placed 5 pixels right of the column's right
                                    // edge, at the header row's displayed height.
                                    Point pt = new Point(col.Right + 5 + sx, Grid.Rows[e.NewRow].HeightDisplay);

                                    SetHeaderToolTip(col.Caption, pt);
                                }
                                else
                                {
                                    SetHeaderToolTip(null, Point.Empty);
                                }
                            }
                        }
                    }

                    // Returning here keeps a header hover out of the statistics branch.
                    return;
                }
            }

            if (this.m_UseStatistik && e.NewRow >= this.HeaderRowCount)
            {
                // Statistik only available for data rows


                if (e.RowChanged || e.ColChanged)
                {
                    // Delay stat display to reduce spurious execution when returning mouse to old position
                    SetStatistikToolTip2(null, Point.Empty);
                    // Stop followed by Start restarts the full interval, so every move to a new
                    // cell pushes the tooltip further back.
                    timerShowStatistik.Stop();
                    timerShowStatistik.Start();

                    // This recorded cell is what the timer tick and the tooltip Popup compare
                    // against.
                    _lastStatistikCol = e.NewCol;
                    _lastStatistikRow = e.NewRow;
                }
            }
        }


        #endregion

        #region Navigation Deprecated
        public event EventHandler BeforeRemoveItems;
        public event EventHandler AfterRemoveItems;
        /// <summary>
        /// Deletes the selected data rows. Pending edits are settled first, then the rows are
        /// removed in one filter batch between the Before and After events, and finally the current
        /// row is re-marked.
        /// </summary>
        private void bindingNavigatorDeleteItem_Click(object sender, EventArgs e)
        {
            // The handler does nothing while the delete button is disabled or hidden.
            if (!bindingNavigatorDeleteItem.Enabled || !bindingNavigatorDeleteItem.Visible)
                return;

            // Any pending edit is cancelled first so the list is not in edit state while rows are
            // removed; a row still being added is ended, so its removal is a step of its own.
            m_Grid.FinishEditing(true);
            (Filter as ICancelAddNew)?.EndNew(BindingSource.Position);
            BindingSource.CancelEdit();

            // The indices are copied before anything is removed, because removal changes the
            // selection.
            int[] _SelectedDataRowIndizies = SelectedDataRowIndizies;

            if (_SelectedDataRowIndizies == null || _SelectedDataRowIndizies.Length == 0)
                return;

            int removedRows = 0;

            if (bindingSource1 != null)
            {
                IBindingList List = this.bindingSource1;

                // Lists that forbid removal are left untouched, and no remove events are raised.
                if (!List.AllowRemove)
                    return;

                using (new WaitCursor())
                {

                    // Rows are removed from the highest index down, so each removal leaves the
                    // indices still to be removed valid. For {2, 5, 9}, the order is 9, 5, 2; in
                    // ascending order, the old row 5 would already have moved to index 4.
                    List<int> idxLst = new List<int>(_SelectedDataRowIndizies);
                    idxLst.Sort();
                    idxLst.Reverse();

                    // Counts the requested rows, even if a removal later fails part way.
                    removedRows = idxLst.Count;

                    FireBeforeRemoveItems();

                    // EndSetData and the After event run in the finally block, so they are paired
                    // with BeginSetData and the Before event even when a removal throws.
                    this.BeginSetData();

                    try
                    {
                        // EndDataBatchUpdate runs in its own finally, so the filter never stays in
                        // batch mode after a failed RemoveAt.
                        this.Filter.BeginDataBatchUpdate();
                        try
                        {

                            foreach (int row in idxLst)
                            {
                                List.RemoveAt(row);
                            }
                        }
                        finally
                        {
                            this.Filter.EndDataBatchUpdate();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors marked for compact display show only their message; all others
                        // get the full error display.
                        if (ex.GetDisplayErrorMessageMode() == DisplayErrorMessageModes.CompactMessage)
                        {
                            TraceHelper.DisplayHarmlessError(this.ToIWindow(), ex.Message, BriveVik.Common.Resources.TextFehler);
                        }
                        else
                        {
                            TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                        }
                        // handle any exceptions
                    }
                    finally
                    {
                        EndSetData();
                        FireAfterRemoveItems();
                    }
                }
            }

            // The current row is re-marked only if it still fits in the reduced row count. With 20
            // rows, 3 removed and current row 15, 17 >= 15 holds.
            if ((m_Grid.Rows.Count - removedRows) >= m_Grid.Row)
            {
                TransferSelectionToMark(this, m_Grid.Row);
            }
        }

        /// <summary>
        /// Raises AfterRemoveItems with empty arguments; the null check skips the call when nothing
        /// is subscribed.
        /// </summary>
        private void FireAfterRemoveItems()
        {
            if (AfterRemoveItems != null)
                AfterRemoveItems(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises BeforeRemoveItems with empty arguments, and only when there are subscribers.
        /// </summary>
        private void FireBeforeRemoveItems()
        {
            if (BeforeRemoveItems != null)
                BeforeRemoveItems(this, EventArgs.Empty);
        }

        /// <summary>
        /// Commits the pending edit before moving, then moves to the first record and transfers the
        /// selection to the mark at the new grid row. Errors are displayed, not thrown.
        /// </summary>
        private void bindingNavigatorMoveFirstItem_Click(object sender, EventArgs e)
        {
            this.BindingSource.EndEdit();

            try
            {
                this.bindingNavigator1.BindingSource.MoveFirst();


                TransferSelectionToMark(this, m_Grid.Row);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// Same pattern as the MoveFirst handler, stepping one record back.
        /// </summary>
        private void bindingNavigatorMovePreviousItem_Click(object sender, EventArgs e)
        {
            this.BindingSource.EndEdit();

            try
            {
                this.bindingNavigator1.BindingSource.MovePrevious();
                TransferSelectionToMark(this, m_Grid.Row);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// Same pattern as the MoveFirst handler, stepping one record forward.
        /// </summary>
        private void bindingNavigatorMoveNextItem_Click(object sender, EventArgs e)
        {
            this.BindingSource.EndEdit();

            try
            {
                this.bindingNavigator1.BindingSource.MoveNext();
                TransferSelectionToMark(this, m_Grid.Row);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// Same pattern as the MoveFirst handler, jumping to the last record.
        /// </summary>
        private void bindingNavigatorMoveLastItem_Click(object sender, EventArgs e)
        {
            this.BindingSource.EndEdit();
            try
            {
                this.bindingNavigator1.BindingSource.MoveLast();
                TransferSelectionToMark(this, m_Grid.Row);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        public event EventHandler BeforeAddNewItem;
        public event EventHandler AfterAddNewItem;
        /// <summary>
        /// Appends a new row and starts editing it. This is refused with a message box while a
        /// filter expression is set; in that case neither add event is raised.
        /// </summary>
        private void bindingNavigatorAddNewItem_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.Filter.FilterExpression))
            {
                MessageBox.Show(this, GridControl_Resources.ErrNewRecord, Application.ProductName, MessageBoxButtons.OK);
                return;
            }

            this.BindingSource.EndEdit();

            FireBeforeAddNewItem();

            try
            {
                // The row count is compared before and after AddItem to detect whether a row was
                // actually appended. Editing starts only then, and only when the cursor lies
                // beyond the fixed rows and columns.
                int OriginalRowCount = Grid.Rows.Count;

                Grid.AddItem(null);

                // Check if the item was successfully appendet
                if (
                    Grid.Rows.Count > OriginalRowCount &&
                    Grid.Row >= Grid.Rows.Fixed &&
                    Grid.Col >= Grid.Cols.Fixed)
                {
                    try
                    {
                        // An AddNewRowRejectedException from StartEditing is rethrown to the outer
                        // handler; any other exception is only traced.
                        Grid.StartEditing();
                    }
                    catch (Exception ex)
                    {
                        // :BUG: #2545 - Leaving new row with empty referenced Column Asserts because adding a row asserts

                        // Skip MessageBox when EditAssert has been canceled. 
                        if (ex is AddNewRowRejectedException)
                            throw;

                        TraceHelper.TraceError(ex, true);
                    }
                }

                TransferSelectionToMark(this, m_Grid.Row);
            }
            catch (Exception ex)
            {
                if (ex.GetDisplayErrorMessageMode() == DisplayErrorMessageModes.CompactMessage)
                {
                    TraceHelper.DisplayHarmlessError(this.ToIWindow(), ex.Message, BriveVik.Common.Resources.TextFehler);
                }
                else
                {
                    TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                }
                // handle any exceptions
            }
            finally
            {
                // AfterAddNewItem is raised in the finally block, so it follows BeforeAddNewItem
                // even when adding fails.
                FireAfterAddNewItem();
            }
        }


        private void FireAfterAddNewItem()
        {
            if (AfterAddNewItem != null)
                AfterAddNewItem(this, EventArgs.Empty);
        }

        private void FireBeforeAddNewItem()
        {
            if (BeforeAddNewItem != null)
                BeforeAddNewItem(this, EventArgs.Empty);
        }

        #endregion Navigation

        #region Grid Events

        /// <summary>
        /// Drops NotSupportedException, InvalidOperationException and errors in columns whose
        /// TextColumnHandler uses standard values. A NoNullAllowedException cancels the pending
        /// edit, and every remaining error is displayed.
        /// </summary>
        private void m_Grid_GridError(object sender, GridErrorEventArgs e)
        {
            // SelectedRanges may have been reinitialized; don't care abot that.
            if (e.Exception is NotSupportedException || e.Exception is InvalidOperationException)
                return;

            // If the column has a custom editor we can ignore the error
            if (e.Col >= 0)
            {
                // Bounds check before indexing m_GridColumns, since the error can name a column
                // outside the list.
                if (m_GridColumns != null && m_GridColumns.Count > e.Col)
                {
                    var col = m_GridColumns[e.Col];

                    if (col != null)
                    {
                        var colHandler = col.ColumnHandler as TextColumnHandler;

                        if (colHandler != null && colHandler.UsingStandardValues == true)
                        {
                            return;
                        }
                    }
                }
            }

            // On a NoNullAllowedException for a row inside the grid, the pending BindingSource
            // edit is cancelled. Any failure of CancelEdit is swallowed, so the error below is
            // still displayed.
            if (e.Exception is NoNullAllowedException &&
                e.Row < m_Grid.Rows.Count)
            {
                try
                {
                    BindingSource.CancelEdit();
                }
                catch
                {
                    // nothing    
                }
            }

            if (e.Exception.GetDisplayErrorMessageMode() == DisplayErrorMessageModes.CompactMessage)
            {
                TraceHelper.DisplayHarmlessError(this.ToIWindow(), e.Exception.Message, BriveVik.Common.Resources.TextFehler);
            }
            else
            {
                TraceHelper.DisplayError(this.ToIWindow(), e.Exception, true);
            }
        }


        #endregion

        #region Column Delegates

        /// <summary>
        /// Forwards the event to the IGridColumnHandler of the GridColumn at the event's grid
        /// column index.
        /// </summary>
        private void m_Grid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleAfterEdit(sender, e);
        }

        /// <summary>
        /// Forwards BeforeEdit to the column's handler, in the same way as AfterEdit.
        /// </summary>
        private void m_Grid_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleBeforeEdit(sender, e);
        }

        /// <summary>
        /// Forwards StartEdit to the column's handler.
        /// </summary>
        private void m_Grid_StartEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleStartEdit(sender, e);
        }

        /// <summary>
        /// Supplies a cell's error text from the bound property. The grid row is mapped to a Filter
        /// index by subtracting HeaderRowCount; with one header row, grid row 5 reads Filter item
        /// 4. Header rows, column 0 and rows past Filter.Count get no text.
        /// </summary>
        private void m_Grid_GetCellErrorInfo(object sender, C1.Win.C1FlexGrid.GetErrorInfoEventArgs e)
        {
            if (this.Filter == null)
                return;

            int r = e.Row - this.HeaderRowCount;

            if (e.Row < this.HeaderRowCount || e.Col == 0)
            {
                return;
            }

            if (r >= this.Filter.Count)
            {
                return;
            }

            var item = this.Filter[r];

            GridColumn gridColumn = GridColumns[e.Col];

            if (gridColumn == null)
                return;

            // The Filter column is found by the GridColumn's name; a missing item or column leaves
            // the error text unset.
            BriveVik.Data.Common.Column col = this.Filter.Columns[gridColumn.Name];

            if (item == null || gridColumn == null || col == null)
                return;

            // Only a non-empty error text overrides e.ErrorText.
            string error = col.PropertyDescriptor.GetError(item);

            if (!String.IsNullOrEmpty(error))
            {
                e.ErrorText = error;
            }
        }

        /// <summary>
        /// Supplies a row's error text from the RowState column. The Filter item is taken from the
        /// grid row's DataIndex. Fixed, frozen and new rows, and rows with a negative DataIndex,
        /// are skipped. Exceptions are only traced.
        /// </summary>
        private void m_Grid_GetRowErrorInfo(object sender, C1.Win.C1FlexGrid.GetErrorInfoEventArgs e)
        {
            try
            {
                if (this.Filter == null)
                {
                    return;
                }

                if (e.Row < (m_Grid.Rows.Fixed + m_Grid.Rows.Frozen) || m_Grid.Rows[e.Row].IsNew)
                {
                    return;
                }

                BriveVik.Data.Common.Column col = this.Filter.Columns.RowStateColumn();

                if (col == null)
                {
                    return;
                }

                int filterIndex = m_Grid.Rows[e.Row].DataIndex;

                if (filterIndex < 0)
                {
                    return;
                }

                var item = this.Filter[filterIndex];

                object x = col.PropertyDescriptor.GetValue(item);

                // data is still present but binding is invalid
                if (x is RowState)
                {

                    var rowState = (RowState)col.PropertyDescriptor.GetValue(item);
                    var rs = rowState.GetRowState(RowStateType.Error);

                    // Text is set only when the Error state is True and carries a non-empty Extra.
                    if (rs.State == TriState.True && !string.IsNullOrEmpty(rs.Extra))
                    {
                        e.ErrorText = rs.Extra;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }




        #endregion

        #region Foreground/Background color

        public Color SelectedRowBackgroundColor { get; set; }

        public IIconProvider ExternalIconProvider { get; set; }

        /// <summary>
        /// Delegates icon lookup to ExternalIconProvider, returning null when none is set.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            if (ExternalIconProvider != null)
                return ExternalIconProvider.GetIcon(args);

            return null;
        }

        #endregion Color

        #region Cell Button

        /// <summary>
        /// Forwards cell button clicks to the column's handler.
        /// </summary>
        private void m_Grid_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleCellButtonClick(sender, e);
        }


        /// <summary>
        /// Forwards the combo close-up to the column's handler.
        /// </summary>
        private void m_Grid_ComboCloseUp(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];
            
            ((IGridColumnHandler)col.ColumnHandler).HandleComboCloseUp(sender, e);
        }

        /// <summary>
        /// Forwards the combo drop-down to the column's handler.
        /// </summary>
        private void m_Grid_ComboDropDown(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleComboDropDown(sender, e);
        }
        #endregion Cell Button

        #region Edit in Progress

        // AfterEditItem als eigenen Event ausführen

        public event EventHandler BeforeEditItem;
        public event EventHandler AfterEditItem;

        /// <summary>
        /// Raises AfterEditItem when subscribed; m_Grid_ApplyEdit calls it after the column
        /// handler.
        /// </summary>
        private void FireAfterEditItem()
        {
            if (AfterEditItem != null)
                AfterEditItem(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises BeforeEditItem when subscribed; m_Grid_ApplyEdit calls it before the column
        /// handler.
        /// </summary>
        private void FireBeforeEditItem()
        {
            if (BeforeEditItem != null)
                BeforeEditItem(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards LeaveEdit to the column's handler.
        /// </summary>
        private void m_Grid_LeaveEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleLeaveEdit(sender, e);
        }


        /// <summary>
        /// Forwards SetupEditor to the column's handler.
        /// </summary>
        private void m_Grid_SetupEditor(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            GridColumn col = m_GridColumns[e.Col];

            ((IGridColumnHandler)col.ColumnHandler).HandleSetupEditor(sender, e);
        }
        #endregion Edit in Progress

        #region Selection Changed

        /// <summary>
        /// Ignored while selection changes are suspended or the cursor cell is invalid. Otherwise
        /// it resets _LastSelectAllAction and forwards to the handler of the cursor's column.
        /// </summary>
        private void m_Grid_SelChange(object sender, EventArgs e)
        {
            // :BUG: #5116 - Wenn Autofilter die anliegende Row entfernt, crasht SelChange
            if (SelectionChangeSuspended || !m_Grid.CursorCell.IsValid)
            {
                return;
            }

            _LastSelectAllAction = SelectAllAction.None;
            GridColumn col = GridColumns[m_Grid.CursorCell.c1];

            // Forwarding happens only when the column's own FlexGrid cursor still sits on that
            // column's index.
            if (col == null || col.FlexGrid.CursorCell.c1 != col.FlexGridColumn.Index)
                return;

            ((IGridColumnHandler)col.ColumnHandler).HandleSelChange(sender, e);
        }
        #endregion Selection Changed

        #region ApplyEdit

        /// <summary>
        /// Wraps the column handler's ApplyEdit in BeforeEditItem and AfterEditItem. AfterEditItem
        /// is raised in the finally block, so it fires even when the handler throws, and the
        /// exception still propagates.
        /// </summary>
        private void m_Grid_ApplyEdit(object sender, BriveVik.Easymap.Controls.FlexGrid.ApplyEditEventArgs e)
        {
            FireBeforeEditItem();
            try
            {
                GridColumn col = m_GridColumns[e.Col];

                ((IGridColumnHandler)col.ColumnHandler).HandleApplyEdit(sender, e);
            }
            finally
            {
                FireAfterEditItem();
            }
        }

        #endregion ApplyEdit

        #region Selection

        /// <summary>
        /// Stores the press point, clears _SelChangeBeforeClick, and for left clicks enables mark
        /// changes except on row 0 or column 0. Clicking column 0 of row 5 leaves them off, while a
        /// hit outside the cells (index below 0) turns them on.
        /// </summary>
        private void m_Grid_BeforeMouseDown(object sender, C1.Win.C1FlexGrid.BeforeMouseDownEventArgs e)
        {
            m_MouseDownPoint = new Point(e.X, e.Y);

            _SelChangeBeforeClick = false;

            HitTestInfo ht = m_Grid.HitTest(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                // #4410 - Transferiere Filterauswahl nicht, wenn User eine gesamte Reihe selektiert
                // dadurch entsteht bei großer Datenmenge Hänger beim Filtern der Facetten
                if ((ht.Row > 0 && ht.Column > 0) || (ht.Row < 0 || ht.Column < 0))
                {
                    EnableMarkChanged();
                }
            }
        }

        /// <summary>
        /// Clears the press point and disables mark changes, so they stay enabled only between
        /// mouse down and mouse up.
        /// </summary>
        private void gridControl2_MouseUp(object sender, MouseEventArgs e)
        {
            m_MouseDownPoint = Point.Empty;

            DisableMarkChanged();
        }


        /// <summary>
        /// Enables mark changes for Tab, Enter, paging and vertical arrows, and for End or Home
        /// only with Ctrl or Shift. Left, Right and other keys leave the state as it is;
        /// m_Grid_AfterKeyDown turns it off again.
        /// </summary>
        private void m_Grid_BeforeKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Tastaturauswahl wird über AfterKeyDown gesteuert, dort wird auch auf richtigen Keycode gecheckt
                case Keys.Tab:
                case Keys.Enter:
                case Keys.PageDown:
                case Keys.PageUp:
                case Keys.Down:
                case Keys.Up:
                    EnableMarkChanged();
                    break;
                // #3999 STRG + Shift - Select All
                // #5100 STRG nach oben und unten selektieren, dadurch wird Marker gesetzt
                case Keys.End:
                case Keys.Home:
                    if (e.Control || e.Shift)
                    {
                        EnableMarkChanged();
                    }
                    break;

                case Keys.Left:
                case Keys.Right:
                    break;
            }
        }


        private void m_Grid_AfterKeyDown(object sender, KeyEventArgs e)
        {
            DisableMarkChanged();
        }

        #endregion Selection

        #region Additional Support
        /// <summary>
        /// Setting the font also updates the fixed style and takes the resulting default row size
        /// as DefaultRowHeaderHeight. The second header height follows only once it has been set
        /// above 0. With a data source bound, savedRowHeight is reset to -1 before the row heights
        /// are re-initialized and reset; without one, only the header height is initialized.
        /// </summary>
        public Font GridFont
        {
            get
            {
                return m_Grid.Font;
            }
            set
            {
                m_Grid.Font = value;
                m_Grid.Styles.Fixed.Font = value;

                DefaultRowHeaderHeight = m_Grid.Rows.DefaultSize;

                if (_DefaultRowHeaderHeight2 > 0)
                {
                    _DefaultRowHeaderHeight2 = m_Grid.Rows.DefaultSize;
                }

                if (bindingSource1.DataSource != null)
                {
                    savedRowHeight = -1;
                    InitRowHeight();
                    ResetRowHeight();
                }
                else
                {
                    InitRowHeaderHeight();
                }
            }
        }
        #endregion Additional Support

        #region Resizing

        #region Row


        public TopRowSpecial TopRowSpecial { get { return _topRowSpecial; } }


        /// <summary>
        /// Replaces FlexGrid's row autosize. Header rows keep their height; a data row gets Height
        /// -1, the grid's default size, and then runs the same handler as a manual resize.
        /// </summary>
        private void m_Grid_BeforeAutosizeRow(object sender, RowColEventArgs e)
        {
            // Cancel default autosize...
            e.Cancel = true;

            // ...and manually autosize data rows
            if (e.Row < this.HeaderRowCount)
                return;

            this.m_Grid.Rows[e.Row].Height = -1;
            gridControl2_AfterResizeRow(sender, e);
        }

        #endregion

        #region Column

        /// <summary>
        /// Replaces FlexGrid's column autosize with AutoSizeColumn; column 0 is left unchanged.
        /// </summary>
        private void m_Grid_BeforeAutosizeColumn(object sender, RowColEventArgs e)
        {
            // Cancel default autosize...
            e.Cancel = true;

            if (e.Col < 1)
                return;

            AutoSizeColumn(GridColumns[e.Col], false);
        }

        #endregion

        #endregion


        /// <summary>
        /// Walks Grid.Cols in index order and gives each column whose UserData is a GridColumn a
        /// consecutive index, starting at 0. Other columns are skipped: with a row header column
        /// followed by A and B, A gets 0 and B gets 1.
        /// </summary>
        public void UpdateColumnSortIndex()
        {
            var colList = from C1.Win.C1FlexGrid.Column col in Grid.Cols
                          orderby col.Index
                          select col;

            int sortIndex = 0;

            foreach (var col in colList)
            {
                var rowCol = ((C1.Win.C1FlexGrid.RowCol)col);

                if (rowCol.UserData is GridColumn)
                {
                    GridColumn gridColumn = ((GridColumn)rowCol.UserData);

                    gridColumn.Column.SetColumnIndex(sortIndex);

                    sortIndex++;
                }
            }
        }

        #region FilterMode

        /// <summary>
        /// Joins the non-empty expressions of the columns that have a filter, each in parentheses
        /// and separated by AND. "x &gt; 1" and "y = 2" give "(x &gt; 1) AND (y = 2)"; with no
        /// expressions the result is an empty string.
        /// </summary>
        public string BuildColumnFilter(IEnumerable<GridColumn> columns)
        {
            var filter = "";

            foreach (var col in columns)
            {
                if (col.Filter == null)
                    continue;

                var filterExpression = col.Filter.GetExpression(this.DataSource.ToDataSource(), col.PropertyDescriptor);

                if (!string.IsNullOrEmpty(filterExpression))
                {
                    if (!string.IsNullOrEmpty(filter))
                        filter += " AND ";

                    filter += "(" + filterExpression + ")";
                }
            }

            return filter;
        }

        /// <summary>
        /// Builds the column filter, adds the filter mode as a prefix and writes the result to
        /// InternalFilterExpression. Unless disableBeginUpdate is set, the work is wrapped in
        /// FireBeginUpdate and FireEndUpdate.
        /// </summary>
        public void ApplyColumnFilter(FilterMode filterMode = FilterMode.Undefined, bool disableBeginUpdate = false)
        {
            string filter = this.BuildColumnFilter(this.GridColumns);

            if (disableBeginUpdate == false)
                this.FireBeginUpdate(GridControl_Resources.Filterbearbeiten);

            try
            {
                FilterMode mode = CurrentFilterMode;

                // FilterMode.Undefined means the current filter mode is used.
                if (filterMode != FilterMode.Undefined)
                    mode = filterMode;

                string filterMode2 = "";

                switch (mode)
                {
                    // :BUG: #5007 - Funktion GetVisibles ist wieder als separate Angabe hinzugekommen
                    case FilterMode.Visible:

                        // Visible mode uses GetVisible with the path and column name when both are
                        // set, and plain Visible otherwise.
                        if (!string.IsNullOrEmpty(FilterInselPath) && !string.IsNullOrEmpty(FilterInselColumnName))
                        {
                            filterMode2 = "GetVisible([" + FilterInselPath + "], [" + FilterInselColumnName + "])";
                        }
                        else
                        {
                            filterMode2 = "Visible";
                        }
                        break;

                    case FilterMode.Selected:
                        filterMode2 = "Selected";
                        break;

                    case FilterMode.Modified:
                        filterMode2 = "Modified";
                        break;

                    default:
                        break;
                }

                // combine column filters and filter mode

                if (!string.IsNullOrWhiteSpace(filterMode2))
                {
                    // The mode comes first and the column filter is appended. Selected with "(x >
                    // 1)" gives "Selected AND ((x > 1))".
                    if (!string.IsNullOrWhiteSpace(filter))
                        filterMode2 += " AND (" + filter + ")";

                    filter = filterMode2;
                }


                // With no mode text and no column filters, the expression is set to an empty
                // string.
                this.InternalFilterExpression = filter;
            }
            finally
            {
                // FireEndUpdate runs in the finally block, so it is paired with FireBeginUpdate
                // even when building the filter throws.
                if (disableBeginUpdate == false)
                    this.FireEndUpdate();
            }
        }

        /// <summary>
        /// Removes every column's filter. The active expression is cleared only when commitClear is
        /// true; otherwise it stays until the next ApplyColumnFilter.
        /// </summary>
        public void ClearColumnFilter(bool commitClear)
        {
            // #5103 - Suche lässt sich nicht schließen wenn eine Edit-Operation ein Assert liefert
            foreach (var col in this.GridColumns)
            {
                col.Filter = null;
            }



            if (commitClear == true)
            {
                this.InternalFilterExpression = "";
            }
        }

        #endregion FilterMode
    }
}
