/*
 * Binds an arbitrary data source to the flex grid through a filtered view and keeps the grid's
 * columns, filter expression, selection and scroll position consistent with that view. Assigning
 * DataSource calls Bind, which asks OnCreateGridViewDataSource for an IDataSource, installs it as
 * Filter, routes it through bindingSource1 into m_Grid and then syncs columns from the view's
 * property descriptors. The view's ListChanged events add, remove or resync columns, and its
 * row-state events queue filter resets and row jumps on Deferrer so they run after the current
 * change finishes. Filter expressions are applied through InternalFilterExpression, which can be
 * vetoed by subscribers and snapshots the previous non-empty expression. Most operations that
 * touch the grid's selection bracket their work with SuspendSelectionChanged and
 * ResumeSelectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Charts.Winforms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Undo;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.List;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.GeocoderService.Models;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.WinApi;
using Application = System.Windows.Forms.Application;
using ArgumentException = System.ArgumentException;
using GridViewDataSource = BriveVik.Data.Common.Specialized.GridViewDataSource;

using Control = System.Windows.Forms.Control;
using DragEventArgs = System.Windows.Forms.DragEventArgs;
using DragEventHandler = System.Windows.Forms.DragEventHandler;
using ImageList = System.Windows.Forms.ImageList;
using Keys = System.Windows.Forms.Keys;
using WidthTypeEnum = C1.Win.C1FlexGrid.WidthTypeEnum;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.GridControl
{
    using C1EMFlexGrid = BriveVik.Easymap.Controls.FlexGrid.C1EMFlexGrid;
    using SizeF = System.Drawing.SizeF;
    using Color = System.Drawing.Color;
    using TriState = BriveVik.Data.Common.Columns.RowState.TriState;
    public partial class GridControl : LTComponentUserControl, ICommandSupport, IUpdateSupport, IFireUpdateSupport, IIconProvider
    {
        /// <summary>
        /// Re-derives the control's tint styles from the grid's current visual style. Each
        /// highlight style passes its configured color at alpha 55 (out of 255) to Add on the
        /// grid's normal back color. It also restyles the sum row and refreshes every column, then
        /// repaints.
        /// </summary>
        public void UpdateVisualStyle()
        {
            VisualStyle = m_Grid.VisualStyle;

            _StyleHighlightTri.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, DefaultHighlightColor.Value.Value));
            _StyleHighlightTrue.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, DefaultHighlightColor.Value.Value));
            _StyleSelectedTrue.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, DefaultSelectedTrueColor.Value.Value));
            _StyleSelectedTri.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, DefaultSelectedTriColor.Value.Value));
            _StyleModified.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, DefaultModifiedColor.Value.Value));
            // The selected-and-highlighted variants use the selected colors first darkened by
            // GetDarkerColor with 10, so they stay distinguishable from plain selected rows.
            _StyleSelectedHighlightTrue.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, GetDarkerColor(DefaultSelectedTrueColor.Value.Value, 10)));
            _StyleSelectedHighlightTri.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, GetDarkerColor(DefaultSelectedTriColor.Value.Value, 10)));
            _StyleRowSelected.BackColor = m_Grid.Styles.Normal.BackColor.Add(Color.FromArgb(55, SelectedRowBackgroundColor));

            // The sum row takes its back, fore and border colors from the frozen style, so it
            // matches the fixed cells under any visual style.
            var sumStyle = m_Grid.Styles["SumRow"];
            sumStyle.BackColor = m_Grid.Styles.Frozen.BackColor;
            sumStyle.ForeColor = m_Grid.Styles.Frozen.ForeColor;
            sumStyle.Border.Color = m_Grid.Styles.Frozen.Border.Color;

            // An exception from any column's Update is discarded here, which also skips the
            // remaining columns, but Invalidate below still runs.
            try
            {
                foreach (var column in GridColumns)
                {
                    column.Update();
                }
            }
            catch
            {
            }

            Invalidate();
        }

        public PerformanceMonitor PerformanceMonitor { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // After the base load, the navigator count format and command states are refreshed to
            // match the filter applied at that point.
            base.OnLoad(e);

            UpdateFilterEnabled();
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Only scaled once the grid exists; both heights come from the grid's default row size
            // times the vertical factor, truncated by the cast, e.g. 21 at factor 1.25 gives
            // 26.25, stored as 26.
            if (m_Grid != null)
            {
                _DefaultRowHeaderHeight2 = (int)(m_Grid.Rows.DefaultSize * factor.Height);
                DefaultRowHeaderHeight = (int)(m_Grid.Rows.DefaultSize * factor.Height);
            }

            base.ScaleControl(factor, specified);
        }

        public int DefaultRowHeaderHeight { get; private set; }

        public GridColumnCollection GridColumns
        {
            get { return m_GridColumns; }
        }

        public ContextMenuStrip ColumnHeaderContextMenu
        {
            get
            {
                return mnuColumnHeader;
            }
        }

        public ContextMenuStrip CellContextMenu
        {
            get
            {
                return mnuColumnHeader;
            }
        }

        public C1EMFlexGrid Grid
        {
            get
            {
                return m_Grid;
            }
        }

        public ToolStrip ToolStrip
        {
            get
            {
                return toolStrip2;
            }
        }

        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                // Every assignment, even of the same object, runs a full Bind while holding the
                // lock on m_Grid.
                lock (m_Grid)
                {
                    dataSource = value;
                    Bind();
                }
            }
        }

        public IList DataSourceAsIList
        {
            get
            {
                // IListSource is checked first, so a source implementing both interfaces yields
                // GetList() rather than itself; anything else gives null.
                if (dataSource is IListSource)
                {
                    return ((IListSource)dataSource).GetList();
                }
                if (dataSource is IList)
                {
                    return (IList)dataSource;
                }
                return null;
            }
        }

        public ITypedList DataSourceAsITypedList
        {
            get
            {
                // Null when the source yields no list or the list does not implement ITypedList.
                return DataSourceAsIList as ITypedList;
            }
        }

        public bool AllowSorting
        {
            get;
            set;
        }

        public IDataSource Filter
        {
            get
            {
                return m_Filter;
            }
            // Hooks the new view before unhooking the old one. The old view is disposed only if
            // the previous assignment recorded ownership, then _LastOwnsFilter takes _OwnsFilter,
            // which OnCreateGridViewDataSource must set before the view is assigned. Sorting
            // support is copied from the view while the grid's built-in sorting is switched off.
            private set
            {
                if (m_Filter == value)
                {
                    return;
                }

                var oldFilter = m_Filter;
                m_Filter = value;

                if (m_Filter != null)
                {
                    m_Filter.ListChanged += m_Filter_ListChanged;
                    m_Filter.ExtendedListChanged += m_Filter_ExtendedListChanged;
                    AllowSorting = m_Filter.SupportsSorting;
                    m_Grid.AllowSorting = AllowSortingEnum.None;
                }

                if (oldFilter != null)
                {
                    oldFilter.ListChanged -= m_Filter_ListChanged;
                    oldFilter.ExtendedListChanged -= m_Filter_ExtendedListChanged;

                    if (_LastOwnsFilter)
                    {
                        oldFilter.Dispose();
                    }
                }
                _LastOwnsFilter = _OwnsFilter;
            }
        }

        /// <summary>
        /// While true, both view event handlers return immediately; Bind holds it true while
        /// tearing down and rebuilding the view and columns.
        /// </summary>
        protected bool IgnoreListChanged { get; set; }

        /// <summary>
        /// Translates schema changes of the view into column changes: added and deleted descriptors
        /// add or remove one column, a changed descriptor updates its column, and a Reset remembers
        /// the grid's top row before resyncing all columns and the read-only state.
        /// </summary>
        private void m_Filter_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IgnoreListChanged)
            {
                return;
            }

            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded)
            {
                AddColumn(DataSource.GetTypedList(), e.PropertyDescriptor);
            }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                RemoveColumn(DataSource.GetTypedList(), e.PropertyDescriptor);
            }
            if (e.ListChangedType == ListChangedType.Reset)
            {
                m_nRestoreTopRow = m_Grid.TopRow;
                SyncColumns(DataSource.GetTypedList());

                UpdateReadOnly();
            }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                if (e.PropertyDescriptor != null)
                {
                    UpdateColumn(DataSource.GetTypedList(), e.PropertyDescriptor);
                }
            }
        }

        /// <summary>
        /// True for an expression that starts with "Visible" or contains "GetVisible(" anywhere,
        /// e.g. "Name = 'a' AND GetVisible(x)"; null is never a visible filter.
        /// </summary>
        public static bool IsVisibleFilterExpression(string expression)
        {
            return IsImplicitVisibleFilterExpression(expression) || IsExplicitVisibleFilterExpression(expression);
        }

        public static bool IsImplicitVisibleFilterExpression(string expression)
        {
            return expression?.StartsWith("Visible") ?? false;
        }

        public static bool IsExplicitVisibleFilterExpression(string expression)
        {
            return expression?.Contains("GetVisible(") ?? false;
        }

        /// <summary>
        /// Only ItemStateChanged is handled, and the arguments are then cast to
        /// RowStateExtendedListChangedEventArgs, so that event type must always carry row-state
        /// arguments.
        /// </summary>
        private void m_Filter_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
        {
            if (IgnoreListChanged)
            {
                return;
            }

            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemStateChanged)
            {
                m_Grid.Invalidate();

                var rowStateArgs = (RowStateExtendedListChangedEventArgs)e;

                // A null expression becomes empty so the StartsWith test below cannot throw.
                var filter = FilterExpression;
                if (string.IsNullOrEmpty(filter))
                {
                    filter = "";
                }

                // Because && binds tighter than ||, the filter is re-evaluated either when a
                // single selection or a clear happens under a filter starting with "Selected", or
                // when visibility changes under a visible filter; e.g. a ClearSelection with
                // "Selected = true" resets the filter.
                if ((rowStateArgs.ChangeType == RowStateChangedType.SingleSelection ||
                     rowStateArgs.ChangeType == RowStateChangedType.ClearSelection) &&
                    filter.StartsWith("Selected") ||
                    rowStateArgs.ChangeType == RowStateChangedType.VisibleChanged &&
                    IsVisibleFilterExpression(filter))
                {
                    ResetFilter();
                }

                // A row index of -1 carries no specific row, so no jump is queued.
                if (e.RowIndex > -1)
                {
                    JumpToRow(e.RowIndex);
                }

                if (rowStateArgs.ChangeType == RowStateChangedType.ClearSelection)
                {
                    // Clearing the grid selection is deferred and done with selection events
                    // suspended, so the clear raised by the data does not echo back as a
                    // SelectionChanged event.
                    Deferrer.EnqueueDeferredAction(() =>
                        {
                            SuspendSelectionChanged();
                            try
                            {
                                ClearSelection();
                            }
                            finally
                            {
                                ResumeSelectionChanged();
                            }
                        }
                        );
                }
            }
        }

        /// <summary>
        /// Collects requested data row indices and queues one deferred action per call; the first
        /// action to run drains the whole batch and later ones find it empty and return, so several
        /// calls in a row produce a single scroll.
        /// </summary>
        public void JumpToRow(int dataRowIndex)
        {
            _JumpToDataRowIndex.Add(dataRowIndex);

            Deferrer.EnqueueDeferredAction(() =>
                {
                    var arr = _JumpToDataRowIndex.ToArray();
                    _JumpToDataRowIndex.Clear();

                    if (arr.Length == 0)
                    {
                        return;
                    }
                    // With one queued index it is used as is. With several, the last one whose row
                    // state is not Normal wins, e.g. queued 3, 7, 9 with states Normal, Selected,
                    // Normal picks 7. Indices beyond the view's current Count are skipped, since
                    // rows may have gone before the action ran.
                    var rowIndex = arr.FirstOrDefault();
                    if (arr.Length > 1 && Filter != null && Filter.Columns != null)
                    {
                        foreach (var index in arr)
                        {
                            if (Filter.Count > index)
                            {
                                var cellValue = Filter.Columns.RowStateValue(Filter[index]);
                                if (cellValue != TriState.Normal)
                                {
                                    rowIndex = index;
                                }
                            }
                        }
                    }

                    SuspendSelectionChanged();
                    try
                    {
                        // The data index is mapped to a grid row index because grouping can place
                        // rows at other positions; a negative result means the row is not shown,
                        // so nothing scrolls.
                        rowIndex = m_Grid.GetRowIndiziesFromDataRowIndizies(new[] { rowIndex }).FirstOrDefault();

                        if (rowIndex >= 0)
                        {
                            ShowRow(rowIndex);
                        }
                    }
                    finally
                    {
                        ResumeSelectionChanged();
                    }
                }
                );
        }

        /// <summary>
        /// The reset runs deferred, and Filter is checked inside the action because the view may
        /// have been replaced or removed by the time it runs.
        /// </summary>
        protected void ResetFilter()
        {
            Deferrer.EnqueueDeferredAction(() =>
                {
                    SuspendSelectionChanged();

                    try
                    {
                        if (Filter != null)
                        {
                            Filter.Reset();
                        }
                    }
                    finally
                    {
                        ResumeSelectionChanged();
                    }
                }
                );
        }

        public event EventHandler SourceDataChanged;

        private void FireSourceDataChanged()
        {
            if (SourceDataChanged != null)
            {
                SourceDataChanged(this, EventArgs.Empty);
            }
        }

        public bool FilterEnabled
        {
            get
            {
                // True only when a view exists and carries a non-empty expression.
                return Filter != null && !string.IsNullOrEmpty(Filter.FilterExpression);
            }
        }

        public string FilterExpression
        {
            get
            {
                return InternalFilterExpression;
            }
            set
            {
                // An unchanged value returns early, so column filters are not cleared and the
                // saved expression is not touched.
                if (value == InternalFilterExpression)
                {
                    return;
                }

                InternalFilterExpression = value;
                ClearColumnFilter(false);
                // Remembered so that the next Bind can reapply the expression to the newly created
                // view.
                m_SavedFilterExpression = value;
            }
        }

        public event EventHandler<FilterExpressionChangingEventArgs> FilterExpressionChanging;

        public event EventHandler FilterExpressionChanged;

        public string InternalFilterExpression
        {
            get
            {
                // Null without a view; the setter is likewise a no-op without one.
                if (Filter != null)
                {
                    return Filter.FilterExpression;
                }
                return null;
            }
            set
            {
                if (Filter == null)
                {
                    return;
                }
                SuspendSelectionChanged();
                try
                {
                    var valueBack = InternalFilterExpression;
                    // FilterExpressionChanging is raised only for a real change; a subscriber may
                    // cancel it, and the return still runs the finally block, or may substitute
                    // its own expression, which is then applied instead.
                    if (valueBack != value)
                    {
                        if (FilterExpressionChanging != null)
                        {
                            var args = new FilterExpressionChangingEventArgs
                                {
                                    Expression = value,
                                };
                            FilterExpressionChanging(this, args);
                            if (args.Cancel)
                            {
                                return;
                            }
                            value = args.Expression;
                        }
                    }

                    Filter.FilterExpression = value;
                    // The view is requeried even when the expression is unchanged, so setting the
                    // same value still re-filters.
                    Filter.Requery();

                    // The previous expression is kept only when both old and new are non-empty and
                    // differ, e.g. "Selected" to "Modified" saves "Selected", but "" to "Selected"
                    // saves nothing.
                    if (valueBack != value && !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(valueBack))
                    {
                        SaveLastFilterExpression(valueBack);
                    }

                    // Compared against the final value, so a subscriber rewriting the expression
                    // back to the old one suppresses FilterExpressionChanged.
                    if (valueBack != value && FilterExpressionChanged != null)
                    {
                        FilterExpressionChanged(this, EventArgs.Empty);
                    }
                }
                finally
                {
                    ResumeSelectionChanged();
                    UpdateFilterEnabled();
                }
            }
        }

        /// <summary>
        /// Switches the navigator's count text between its filtered and unfiltered formats,
        /// re-evaluates the state of every command and repaints the grid.
        /// </summary>
        private void UpdateFilterEnabled()
        {
            var filterSet = FilterEnabled;

            if (filterSet)
            {
                bindingNavigator1.CountItemFormat = locBindingNavText2.Value;
            }
            else
            {
                bindingNavigator1.CountItemFormat = locBindingNavText1.Value;
            }

            var filter = FilterExpression;
            if (filter == null)
            {
                filter = string.Empty;
            }

            foreach (var command in Commands)
            {
                command.Update(this);
            }

            m_Grid.Invalidate();
        }

        /// <summary>
        /// The checks run in order, so the first matching prefix decides, e.g. "Modified AND
        /// GetVisible(x)" is reported as Visible because the visible test precedes the Modified
        /// test; unrecognized expressions map to None just like empty ones.
        /// </summary>
        public static FilterMode GetFilterMode(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return FilterMode.None;
            }
            if (expression.StartsWith("Selected"))
            {
                return FilterMode.Selected;
            }
            if (GridControl.IsVisibleFilterExpression(expression))
            {
                return FilterMode.Visible;
            }
            if (expression.StartsWith("Modified"))
            {
                return FilterMode.Modified;
            }
            return FilterMode.None;
        }

        public FilterMode CurrentFilterMode
        {
            get
            {
                return GetFilterMode(FilterExpression);
            }
        }

        internal bool IsLastFilterAvailable
        {
            get
            {
                // Becomes true after the first snapshot taken by SaveLastFilterExpression.
                return _LastFilterSettings != null;
            }
        }

        /// <summary>
        /// Snapshots the outgoing expression together with every column filter that is set, keyed
        /// by column name; Dictionary.Add throws on a repeated name, and each call replaces the
        /// previous snapshot, so only one level is kept.
        /// </summary>
        private void SaveLastFilterExpression(string filterExpression)
        {
            var lastFilterSettings = new LastFilterSettings();
            lastFilterSettings.Expression = filterExpression;
            lastFilterSettings.ColumnFilters = new Dictionary<string, Filter.IColumnFilterExpression>();
            foreach (var g in GridColumns)
            {
                if (g.LastFilter != null)
                {
                    lastFilterSettings.ColumnFilters.Add(g.Name, g.LastFilter);
                }
            }

            _LastFilterSettings = lastFilterSettings;
        }

        public event EventHandler DataSourceChanged;

        /// <summary>
        /// Forwards the binding source's DataSourceChanged event with its original arguments.
        /// </summary>
        private void bindingSource1_DataSourceChanged(object sender, EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(this, e);
            }
        }

        public bool ReadOnly
        {
            // The state is read back from the add button's visibility rather than stored
            // separately.
            get
            {
                return !bindingNavigatorAddNewItem.Visible;
            }
            set
            {
                // The navigator's add, delete and separator items and the grid's delete permission
                // follow the value, while the grid's add-new is switched off in both cases.
                bindingNavigatorAddNewItem.Visible = !value;
                bindingNavigatorDeleteItem.Visible = !value;
                toolStripSeparator6.Visible = !value;
                m_Grid.AllowAddNew = false;
                m_Grid.AllowDelete = !value;
            }
        }

        public bool CanRenameColumn
        {
            get
            {
                return m_CanRenameColumn;
            }
            set
            {
                m_CanRenameColumn = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Row"/>s selected in the grid. This property gets the row indizies from the grid. These row indizies may be different from the data row indizies due to grouped rows. This property does not change the sorting of rows in any way.
        /// </summary>
        public int[] SelectedRowIndizies
        {
            get
            {
                return m_Grid.GetSelectedRowIndizies();
            }
            set
            {
                // Redraw is turned off and selection events are suspended while rows are
                // reselected one by one; both are restored in the finally block.
                var redrawBefore = m_Grid.Redraw;
                m_Grid.Redraw = false;
                SuspendSelectionChanged();
                try
                {
                    ClearSelection();

                    // Returning for null or a grid with only header rows leaves the selection
                    // cleared and, because the return is inside the try, also skips raising
                    // SelectionChanged below.
                    if (value == null)
                    {
                        return;
                    }

                    if (m_Grid.Rows.Count <= HeaderRowCount)
                    {
                        return;
                    }

                    var validRows = new List<int>(value);
                    // The last entry becomes the current row, but only when its index is greater
                    // than HeaderRowCount and inside the grid; an empty array gives 0, which never
                    // qualifies.
                    var focusRow = validRows.Count > 0 ? validRows[validRows.Count - 1] : 0;
                    if (focusRow > HeaderRowCount && focusRow < m_Grid.Rows.Count)
                    {
                        m_Grid.Row = focusRow;
                    }
                    foreach (int rowIndex in validRows)
                    {
                        // Out-of-range entries are skipped silently; if the grid has no current
                        // cell yet, the first valid entry becomes the current row.
                        if (rowIndex >= 0 && rowIndex < m_Grid.Rows.Count)
                        {
                            if (m_Grid.Row < 0 && m_Grid.RowSel < 0)
                            {
                                m_Grid.Row = rowIndex;
                            }
                            m_Grid.Rows[rowIndex].Selected = true;
                        }
                    }

                    // Scrolls to the first row that was not in the previous selection, e.g. a
                    // previous selection 4, 5 and new 4, 5, 9 shows row 9.
                    // BlockNextSelectionUpdate skips this scroll once and is cleared by the same
                    // assignment.
                    if (!BlockNextSelectionUpdate)
                    {
                        if (m_LastSelectedRowIndizies != null)
                        {
                            ShowRow(validRows.Except(m_LastSelectedRowIndizies).FirstOrDefault());
                        }
                        else if (validRows.Count > 0)
                        {
                            ShowRow(validRows[0]);
                        }
                    }
                    else
                    {
                        BlockNextSelectionUpdate = false;
                    }
                    // Remembered even when scrolling was blocked, so the next assignment compares
                    // against this selection.
                    m_LastSelectedRowIndizies = validRows;
                }
                finally
                {
                    ResumeSelectionChanged();
                    m_Grid.Redraw = redrawBefore;
                }

                // SelectionChanged is raised once, after all rows are set, and only when no outer
                // caller still holds the selection suspended.
                if (!SelectionChangeSuspended)
                {
                    var handler = SelectionChanged;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool BlockNextSelectionUpdate { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Row"/>s selected in the grid based on the data row indizies <see cref="Row.DataIndex"/>. This property sets the row indizies if they are visible in the grid. When the rows are grouped and are collapsed the selected rows can not be visible in the grid.
        /// <remarks>It is not advised to use this property if rows are deleted from the underlying data source because row indizies can change</remarks>
        /// </summary>
        public int[] SelectedDataRowIndizies
        {
            get
            {
                return m_Grid.GetSelectedDataRowIndizies();
            }
            set
            {
                // Data row indices are converted to grid row indices and routed through
                // SelectedRowIndizies, so the same clearing, scrolling and event rules apply.
                SelectedRowIndizies = m_Grid.GetRowIndiziesFromDataRowIndizies(value);
            }
        }

        /// <summary>
        /// Centers the row when it lies outside the visible range, e.g. TopRow 10, BottomRow 30 and
        /// row 50 give a new top of 50 - 10 = 40; the top is clamped at 0. Rows already visible do
        /// not scroll.
        /// </summary>
        public void ShowRow(int rowIndex, bool selectRow = false)
        {
            var top = Math.Max(0, rowIndex - (m_Grid.BottomRow - m_Grid.TopRow) / 2);
            var col = m_Grid.Col;
            m_Grid.Select(-1, -1); // fix that the last selected cell still has a solid border after (re)sorting
            if (rowIndex < m_Grid.TopRow || rowIndex > m_Grid.BottomRow)
            {
                m_Grid.TopRow = top;
            }

            // Reselects the row in the column that was current before the selection was cleared,
            // provided the row index is within the row count.
            if (selectRow)
            {
                if (rowIndex < m_Grid.Rows.Count)
                {
                    m_Grid.Select(rowIndex, col);
                }
            }
            // Any pending select-all cycle is reset by showing a row.
            _LastSelectAllAction = SelectAllAction.None;
        }

        public event EventHandler OnBeginSetData;

        public event EventHandler OnEndSetData;

        public void BeginSetData()
        {
            OnBeginSetData?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// End handlers run in reverse subscription order, so the last subscriber runs first;
        /// afterwards the update timer is restarted and the column update runs.
        /// </summary>
        public void EndSetData()
        {
            if (OnEndSetData != null)
            {
                foreach (EventHandler eventHandler in Enumerable.Reverse(OnEndSetData.GetInvocationList()))
                {
                    eventHandler(this, EventArgs.Empty);
                }
            }
            ResetUpdateTimer();
            TimedColumnUpdate();
        }

        public event EventHandler BeforeBind;

        public event EventHandler AfterBind;

        protected void FireBeforeBind()
        {
            BeforeBind?.Invoke(this, EventArgs.Empty);
        }

        protected void FireAfterBind()
        {
            AfterBind?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passed on only to views this control creates itself; views supplied by an
        /// IFilteredViewSource do not receive it.
        /// </summary>
        public Func<GridViewDataSource, FilterRow> CreateFilterRowFunc { get; set; }

        /// <summary>
        /// A source that implements IFilteredViewSource supplies its own view, which the control
        /// does not own and so never disposes. Any other typed list is wrapped in a new
        /// GridViewDataSource owned by the control and disposed when replaced. _OwnsFilter must be
        /// set here, before Bind assigns Filter, because the Filter setter copies it.
        /// </summary>
        protected virtual IDataSource OnCreateGridViewDataSource(object dataSource, ITypedList tL)
        {
            if (dataSource is IFilteredViewSource)
            {
                _OwnsFilter = false;
                var filteredView = ((IFilteredViewSource)dataSource).GetFilteredView();
                var gridViewDataSource = filteredView as GridViewDataSource;
                if (gridViewDataSource != null)
                {
                    gridViewDataSource.IsOwned = true;
                }

                return filteredView;
            }
            else
            {
                _OwnsFilter = true;
                var dsource = new GridViewDataSource(tL,true) {IsOwned = true};
                if (CreateFilterRowFunc != null)
                {
                    dsource.CreateFilterRowFunc = CreateFilterRowFunc;
                }

                return dsource;
            }
        }

        protected void Bind()
        {
            // Rebuilds the binding from scratch: tears down the grid, detaches the old view,
            // creates and installs a new view, syncs columns, reapplies the saved filter
            // expression and restores the position.
            FireBeforeBind();

            m_Grid.AutoGenerateColumns = false;
            // On a rebind with an existing source the binding position and frozen column count are
            // kept so they can be restored after the new view is in place.
            var firstBind = !ColumnsInitialized;
            if (!firstBind)
            {
                if (bindingSource1.DataSource != null)
                {
                    savedPosition = bindingSource1.Position;
                    savedFrozenCols = m_Grid.Cols.Frozen;
                }
            }
            m_Grid.BeginInit();
            m_Grid.Redraw = false;
            try
            {
                // The teardown detaches the grid and binding source, trims rows to the header rows
                // and unlinks each column's descriptor; errors here are discarded so the rebind
                // continues.
                m_Grid.DataSource = null;
                this.bindingSource1.DataSource = null;
                this.m_Grid.Rows.Count = HeaderRowCount;

                foreach (var grDataSource in m_GridColumns)
                {
                    grDataSource.PropertyDescriptor = null;
                }
            }
            catch
            {
            }
            bindingSource1.SuspendBinding();

            // Detaches and, if owned, disposes the previous view before a new one is created.
            Filter = null;

            IgnoreListChanged = true;
            try
            {
                // A null or unsupported source jumps to bindFinished; leaving the try this way
                // still runs the finally block, so binding, redraw and init are restored.
                if (DataSource == null)
                {
                    goto bindFinished;
                }

                if (!(DataSource is ITypedList || DataSource is IListSource))
                {
                    goto bindFinished;
                }

                // IListSource is preferred, and its list is used only if it is itself a typed
                // list.
                var dtList = (DataSource is IListSource) ? (((IListSource)DataSource).GetList()) as ITypedList : DataSource as ITypedList;

                if (dtList != null)
                {
                    var ignoreListChangedBack = IgnoreListChanged;
                    IgnoreListChanged = true;

                    try
                    {
                        var dsource = OnCreateGridViewDataSource(DataSource, dtList);

                        int count = 0;

                        if (dsource != null)
                        {
                            count = dsource.Count;
                        }

                        this.Filter = dsource;
                        if (count >= 0)
                        {
                            // The binding source wraps the view, and the grid is later bound to
                            // the binding source rather than to the view directly.
                            this.bindingSource1.DataSource = this.Filter;
                        }

                        // Columns are synced after the view is installed, while list events are
                        // still ignored, so the sync does not re-enter through
                        // m_Filter_ListChanged.
                        SyncColumns(dtList);
                    }
                    finally
                    {
                        IgnoreListChanged = ignoreListChangedBack;
                    }
                }
                if (DataSource != null)
                {
                    m_Grid.DataSource = bindingSource1;
                }

                if (this.bindingSource1.DataSource != null)
                {
                    UpgradeFilterExpression();
                    try
                    {
                        // Failures while reapplying the saved expression are logged and ignored so
                        // the rest of the bind still runs.
                        this.InternalFilterExpression = m_SavedFilterExpression;
                    }
                    catch (Exception fe)
                    {
                        TraceHelper.TraceAndReportError("GridControl.Bind() FilterExpression", fe);
                    }
                    InitState();
                    AutoSizeColumns();

                    // The old position is restored only if it still exists, e.g. a saved position
                    // 12 with 10 rows leaves the default position.
                    if (bindingSource1.Count > savedPosition)
                    {
                        bindingSource1.Position = savedPosition;
                    }
                }
            }
            finally
            {
                this.bindingSource1.ResumeBinding();
                IgnoreListChanged = false;
                m_Grid.Redraw = true;
                m_Grid.EndInit();
            }

            bindFinished:
            // Call ResetUpdateTimer only when a new data source is set to prevent a timer that does nothing
            if (BindingSource.DataSource != null)
            {
                ResetUpdateTimer();
                TimedColumnUpdate();
            }

            FireAfterBind();

            mnuColumnHeader_Opening(null, null);
        }

        /// <summary>
        /// The control becomes read-only when the view disallows either adding or removing rows.
        /// </summary>
        private void UpdateReadOnly()
        {
            if (Filter != null)
            {
                ReadOnly = !Filter.AllowNew || !Filter.AllowRemove;
            }
        }

        public bool ColumnsInitialized
        {
            get
            {
                return m_ColumnsInitalized;
            }
        }

        /// <summary>
        /// Counts how many of the frozen columns are visible, ignoring hidden ones.
        /// </summary>
        private int GetVisibleFrozenColumns()
        {
            var cnt = 0;

            for (int i = 0; i < m_Grid.Cols.Frozen; i++)
            {
                if (m_Grid.Cols[i].Visible)
                {
                    cnt++;
                }
            }

            return cnt;
        }

        /// <summary>
        /// Freezes columns up to and including the z-th visible column, so hidden columns in
        /// between are frozen too, e.g. A visible, B hidden, C visible with z = 2 freezes 3
        /// columns; z = 0 freezes none, and fewer visible columns than z freezes all. The result is
        /// also stored for the next Bind.
        /// </summary>
        private void SetVisibleFrozenColumns(int z)
        {
            var i = 0;
            while (z > 0)
            {
                if (i >= m_Grid.Cols.Count)
                {
                    break;
                }

                if (m_Grid.Cols[i++].Visible)
                {
                    z--;
                }
            }

            m_Grid.Cols.Frozen = i;
            savedFrozenCols = i;
        }

        private void SyncColumns(ITypedList list)
        {
            if (list == null)
            {
                return;
            }

            var props = list.GetItemProperties(null);
            if (props == null)
            {
                return;
            }

            // Measured before columns change so that the frozen band keeps the same number of
            // visible columns afterwards.
            var frozenCols = GetVisibleFrozenColumns();

            // Iterates over a copy because columns are removed during the loop; a column goes when
            // the list has no property with its name, provided it has a name or no attached grid
            // column with a valid index.
            foreach (var col in GridColumns.ToArray())
            {
                if (!string.IsNullOrEmpty(col.Name) || (col.FlexGridColumn == null || col.FlexGridColumn.Index < 0))
                {
                    if (props[col.Name] == null)
                    {
                        GridColumns.Remove(col);
                    }
                }
            }

            foreach (PropertyDescriptor pd in props)
            {
                var col = GridColumns[pd.Name];
                if (col == null)
                {
                    AddColumn(list, pd);
                }
                else
                {
                    UpdateColumn(list, pd);
                }
            }

            SortColumns();
            SetVisibleFrozenColumns(frozenCols);
            // The cast requires the typed list to also implement IBindingList; setting the
            // initialized flag makes the next Bind treat itself as a rebind.
            AllowSorting = ((IBindingList)list).SupportsSorting;
            m_Grid.AllowSorting = AllowSortingEnum.None;
            m_ColumnsInitalized = true;
        }

        /// <summary>
        /// Ignores a descriptor whose column already exists. Otherwise it grows the collection by
        /// one, binds the new last column to the descriptor and assigns the registered default
        /// handler for its data type unless the column already has a type-editor handler.
        /// InitColumn is raised last, after the descriptor and handler are set.
        /// </summary>
        private void AddColumn(ITypedList list, PropertyDescriptor pd)
        {
            var column = GridColumns[pd.Name];
            if (column != null)
            {
                return;
            }

            m_GridColumns.Count++;
            column = m_GridColumns[m_GridColumns.Count - 1];
            column.PropertyDescriptor = pd;
            var type = column.ColumnHandler as TypeEditorColumnHandler;
            if (type == null && GridColumnHandler.GetRegisteredDefaultColumnHandler(column.DataType) != null)
            {
                column.ColumnHandler = GridColumnHandler.CreateRegisteredDefaultColumnHandler(column.DataType);
            }

            if (InitColumn != null)
            {
                InitColumn(column, EventArgs.Empty);
            }
        }
    }
}
