/*
 * Handles four jobs for the grid control: restoring a saved filter, the column header context menu
 * with its quick filter box, the text search across visible cells, and teardown. Each filter
 * change is wrapped in a FireBeginUpdate/FireEndUpdate pair so listeners see one bracketed update,
 * and the finally blocks keep that pairing even when applying the filter throws. The quick filter
 * box and the menu share state: closing the menu empties the box, and clicking an empty box seeds
 * it again. Dispose drops all event subscribers, detaches dtMon from m_Grid, and then releases the
 * navigator items before calling the base.
 */
namespace BriveVik.Easymap.Controls.GridControl {
    using C1.Win.C1FlexGrid;
    using BriveVik.Common.CommandSupport;
    using BriveVik.Common.Controls.ComponentModel;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Hierarchy;
    using BriveVik.Common.Logging;
    using BriveVik.Data.Common;
    using BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu;
    using BriveVik.Theming.Winforms;
    using System;
    using System.Linq;
    using System.Windows.Forms;

    public partial class GridControl : LTComponentUserControl, ICommandSupport, IUpdateSupport, IFireUpdateSupport, IIconProvider {
        #region Eventhandler

        /// <summary>
        /// Reapplies the stored expression, then the stored per-column filters. If anything fails,
        /// the saved settings are discarded, so later calls return at once instead of failing
        /// again.
        /// </summary>
        internal void SetLastFilter() {
            if (_LastFilterSettings == null) return;
            try {
                FireBeginUpdate(GridControl_Resources.LastFilter);
                try {
                    FilterExpression = _LastFilterSettings.Expression;
                    foreach (var p in _LastFilterSettings.ColumnFilters) {
                        // Filters saved for columns that no longer exist are skipped without
                        // error.
                        if (GridColumns.Contains(p.Key)) {
                            var gridCol = GridColumns[p.Key];
                            gridCol.Filter = p.Value;
                        }
                    }
                    m_Grid.Invalidate();
                }
                finally {
                    // Runs even when an assignment throws, so the update bracket is closed before
                    // the outer catch shows the error box.
                    FireEndUpdate();
                }
            }
            catch {
                _LastFilterSettings = null;
                MessageBox.Show(this, GridControl_Resources.ErrLastFilter,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void ShowColumnHeaderContextMenu(GridColumn gridCol) {
            // Bei OptionsMenu eingesetzt: Wird die Columnmeu immer wieder aufgerufen, wenn ausgeblendet!
            if (ColumnHeaderContextMenuStrip.CheckLastClosed()) return;
            var mnuColumnHeader = new ColumnHeaderContextMenuStrip(this);
            AmbientColorTheming.ApplyColorScheme(mnuColumnHeader, ApplyColorSchemeArgs.ThemedControlDefault(mnuColumnHeader));
            mnuColumnHeader.Show(gridCol);
        }
        /// <summary>
        /// Clicking an empty box inserts "=" and puts the caret after it, so plain typing produces
        /// an equality filter by default.
        /// </summary>
        private void mnuFilterText_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(mnuFilterText.Text)) {
                mnuFilterText.Text = "=";
                mnuFilterText.SelectionStart = mnuFilterText.Text.Length;   //nach dem "=" ist der Cursor
            }
        }
        /// <summary>
        /// Enter applies the typed text as a filter on the context column. A leading operator is
        /// stripped and passed separately; text without an operator is used as a raw filter
        /// expression.
        /// </summary>
        private void mnuFilterText_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                if (!string.IsNullOrEmpty(mnuFilterText.Text)) {
                    try {
                        // The return still passes through the outer finally, so the menu closes
                        // even when there is no valid context cell.
                        if (currentContextColumn < 1 || currentContextRow < 0) return; //go back
                        try {
                            FireBeginUpdate(string.Format((string)locTextFmtFilternNach, mnuFilterText.Text));
                            try {
                                string inputString = mnuFilterText.Text.Trim();
                                //Filter-Expression auf die Spalte anwenden
                                var column = GridColumns[currentContextColumn].Column;
                                // Returning here still runs FireEndUpdate in the inner finally.
                                if (column == null) return;
                                if (inputString.StartsWith("=")) {
                                    FilterExpression = FilterRow.GetFormattedExpressionText(column, inputString.Remove(0, 1), "=");
                                }
                                else if (inputString.StartsWith("<>")) {
                                    FilterExpression = FilterRow.GetFormattedExpressionText(column, inputString.Remove(0, 2), "<>");
                                }
                                else if (inputString.StartsWith("<")) {
                                    FilterExpression = FilterRow.GetFormattedExpressionText(column, inputString.Remove(0, 1), "<");
                                }
                                else if (inputString.StartsWith(">")) {
                                    FilterExpression = FilterRow.GetFormattedExpressionText(column, inputString.Remove(0, 1), ">");
                                }
                                else {
                                    FilterExpression = inputString.Trim();
                                }
                            }
                            finally {
                                FireEndUpdate();
                            }
                        }
                        catch (Exception ex) {
                            TraceHelper.DisplayError(this.ToIWindow(), ex, null, true, true);
                        }
                    }
                    finally {
                        // The menu closes whether the filter succeeded, failed or was skipped,
                        // which in turn clears the box through the Closing handler.
                        mnuColumnHeader.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Clearing the box here lets the next click seed "=" again.
        /// </summary>
        private void mnuColumnHeader_Closing(object sender, ToolStripDropDownClosingEventArgs e) {
            mnuFilterText.Text = "";
        }
        #endregion
        #region PrivateMethods
        /// <summary>
        /// When focus leaves the grid, the pending edit is committed. If the commit throws, the
        /// edit is cancelled so the bound row does not stay in edit mode; both failures are only
        /// traced, never shown to the user.
        /// </summary>
        private void m_Grid_Leave(object sender, EventArgs e) {
            if (m_Grid != null && !m_Grid.IsDisposed && BindingSource != null && BindingSource.DataSource != null) {
                try {
                    BindingSource.EndEdit();
                }
                catch (Exception ex) {
                    TraceHelper.TraceError("Grid.Leave EndEdit", ex, true);
                    try {
                        BindingSource.CancelEdit();
                    }
                    catch (Exception ex2) {
                        TraceHelper.TraceError("Grid.Leave CancelEdit", ex2, true);
                    }
                }
            }
        }
        /// <summary>
        /// Find the searchstring in the displayed text of the visible columns
        /// Search has to start at a current position row 
        /// </summary>
        /// <param name="search">Searchstring</param>
        public void Find(string search) {

            // Columns are ordered by grid index so the search follows the displayed left-to-right
            // order. The LINQ query is deferred, so it is evaluated again for every row scanned.
            var visibleColumns = this.GridColumns.Where(cl => cl.Visible && !cl.Hidden && !string.IsNullOrEmpty(cl.Name)).OrderBy(cl => cl.FlexGridColumn.SafeIndex);

            // A current row that is out of range or inside the fixed rows is replaced by the first
            // data row.
            int r = m_Grid.Row;
            if ((r >= m_Grid.Rows.Count) || (r < m_Grid.Rows.Fixed)) {
                r = m_Grid.Rows.Fixed;
            }
            int c = m_Grid.Col;
            int x = r;
            int iSearchRun = 0;
            // iSearchRun allows one wrap. For example, with Rows.Count 10, Fixed 1, and a start at
            // row 5, col 3, the search checks row 5 past col 3, then rows 6–9, wraps to row 1 (run
            // 1), scans rows 1–9, wraps again (run 2) and stops.
            while ((x < m_Grid.Rows.Count) && (iSearchRun <= 1)) {
                foreach (var gridCol in visibleColumns) {
                    int i = gridCol.FlexGridColumn.SafeIndex;
                    // Only on the start row does c skip the current cell and the columns to its
                    // left. After that c is 0, so each row is checked from index 1 onward.
                    if (i > c) {
                        // A null display text makes the comparison false, so empty cells never
                        // match. Matching ignores case under the current culture.
                        if (m_Grid.GetDataDisplay(x, i)?.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0) {
                            m_Grid.Select(x, i);
                            return;
                        }
                    }
                }
                x++;
                // Later rows are checked from their first column after the index filter.
                c = 0;
                if (x >= m_Grid.Rows.Count) {
                    x = m_Grid.Rows.Fixed;
                    iSearchRun++;
                }
            }
            // The beep is the only signal that no cell matched.
            BriveVik.WinApi.Win32.MessageBeep(BriveVik.WinApi.Win32.MessageBeepStyle.Default);
        }

        private void ToolSearch_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // Only Enter without Shift, Ctrl or Alt starts a search, and errors are reported
            // rather than propagated to the toolbar.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && e.Modifiers == 0) { //Return
                try {
                    Find(toolSearch.Text);
                }
                catch (Exception ex) {
                    TraceHelper.TraceAndReportError(ex, true, true);
                }
            }
        }
        #endregion PrivateMethods

        #region Destruktor

        /// <summary>
        /// Event fields are cleared, and dtMon is detached, regardless of the disposing flag, so
        /// subscribers are released even on the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing) {
            Filter = null;
            AfterAddNewItem = null;
            AfterEditItem = null;
            AfterRemoveItems = null;
            BeforeAddNewItem = null;
            BeforeEditItem = null;
            BeforeRemoveItems = null;
            SettingsDialogQueryShow = null;
            SourceDataChanged = null;
            OnEndSetData = null;
            OnBeginSetData = null;
            AfterBind = null;
            BeforeBind = null;
            BeginUpdate = null;
            DataSourceChanged = null;
            EndUpdate = null;
            MouseHoverChanged = null;
            SelectionChanged = null;
            SettingsDialogCanceled = null;
            SettingsDialogFinished = null;

            InitColumn = null;
            FilterExpressionChanging = null;
            FilterExpressionChanged = null;
            QueryClipMapFilter = null;
            ConverterForExportRequested = null;

            dtMon.Detach(m_Grid);

            // Navigator click handlers are unhooked before their items are disposed, and only
            // during explicit disposal with a component container present.
            if (disposing && (components != null)) {
                bindingNavigator1.Dispose();
                this.bindingNavigatorMoveFirstItem.Click -= new System.EventHandler(this.bindingNavigatorMoveFirstItem_Click);
                this.bindingNavigatorMovePreviousItem.Click -= new System.EventHandler(this.bindingNavigatorMovePreviousItem_Click);
                this.bindingNavigatorMoveNextItem.Click -= new System.EventHandler(this.bindingNavigatorMoveNextItem_Click);
                this.bindingNavigatorMoveLastItem.Click -= new System.EventHandler(this.bindingNavigatorMoveLastItem_Click);
                this.bindingNavigatorAddNewItem.Click -= new System.EventHandler(this.bindingNavigatorAddNewItem_Click);
                this.bindingNavigatorDeleteItem.Click -= new System.EventHandler(this.bindingNavigatorDeleteItem_Click);
                bindingNavigatorCountItem.Dispose();
                bindingNavigatorMoveFirstItem.Dispose();
                bindingNavigatorMovePreviousItem.Dispose();
                bindingNavigatorSeparator.Dispose();
                bindingNavigatorPositionItem.Dispose();
                bindingNavigatorSeparator1.Dispose();
                bindingNavigatorMoveNextItem.Dispose();
                bindingNavigatorMoveLastItem.Dispose();
                bindingNavigatorSeparator2.Dispose();
                bindingNavigatorAddNewItem.Dispose();
                bindingNavigatorDeleteItem.Dispose();
                components.Dispose();
            }
            // The base call comes last, after all of this control's own resources are released.
            base.Dispose(disposing);
        }

        #endregion
    }
}
