/*
 * Drop-down menu for a grid column header that offers ascending and descending sort, a statistics
 * submenu, removal of the column filter, a text or number filter submenu, and a hosted value-list
 * control appended after the designer items. Show(gridCol) stores the column and opens the strip
 * under the header. Opening clears the cached statistics and sets which items are enabled and
 * checked from the column's current filter. Opened starts a one-shot timer whose tick computes
 * Statistik and DistinctWerte over the data as filtered by the other columns and refills the
 * hosted control. Filter items open a dialog; when it returns OK the filter is stored on the
 * column and Apply reapplies grid filtering, while closing records the time and queues the strip
 * for disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util.BaseControls;
using BriveVik.Common;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Statistik;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Easymap.Controls.Toolstrips;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    public partial class ColumnHeaderContextMenuStrip : EMContextMenuStrip
    {
        #region Public Fields + Properties
        /// <summary>
        /// Static, so it is shared by every instance; it is written when any strip closes and read
        /// by CheckLastClosed.
        /// </summary>
        public static int _LastClosedTick;
        #endregion

        #region Private Fields

        /// <summary>
        /// Created anew on each Opened and disposed inside its first Tick, so it fires at most once
        /// per opening.
        /// </summary>
        private Timer _InitializeTimer;
        #endregion

        #region Life Cycle
        public ColumnHeaderContextMenuStrip()
            : base()
        {
            this.InitializeComponent();
            this.Initialize();
        }
        /// <summary>
        /// Registering with the container first ties this component's disposal to the container's,
        /// before the designer items and handlers are built.
        /// </summary>
        public ColumnHeaderContextMenuStrip(IContainer container) : base()
        {
            container.Add(this);
            this.InitializeComponent();
            this.Initialize();
        }
        /// <summary>
        /// GridControl must be set before the strip opens, otherwise Opening cancels it and
        /// Show(GridColumn) has no grid to anchor to.
        /// </summary>
        public ColumnHeaderContextMenuStrip(GridControl grid)
            : this()
        {
            this.GridControl = grid;
        }

        /// <summary>
        /// Wires the click handlers that the designer does not wire, and appends the statistics
        /// host and the main control host after the designer items, so the value-list control sits
        /// below the last separator.
        /// </summary>
        private void Initialize()
        {
            this.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;

            this.toolSortAsc.Click += new System.EventHandler(this.toolSortAsc_Click);
            this.toolSortDesc.Click += new System.EventHandler(this.toolSortDesc_Click);
            this.toolRemoveFilter.Click += new System.EventHandler(this.toolRemoveFilter_Click);

            this.toolStatistik.DropDownOpening += new EventHandler(toolStatistik_DropDownOpening);
            // The statistics submenu hosts a bare Label; toolStatistik_DropDownOpening casts the
            // hosted control back to Label, so it must stay one.
            Label lb = new Label();
            StatistikControlHost = new ToolStripControlHost(lb);
            this.toolStatistik.DropDownItems.Add(StatistikControlHost);

            MainControlHost = new ColumnHeaderContextMenuStripControlHost(this);
            // With AutoSize off, the host keeps the size it is given rather than following its
            // content.
            MainControlHost.AutoSize = false;
            this.Items.Add(MainControlHost);


            this.toolTextFilterBeginntMit.Click += new System.EventHandler(this.toolTextFilterBeginntMit_Click);
            this.toolTextFilterBenutzerdefiniert.Click += new System.EventHandler(this.toolTextFilterBenutzerdefiniert_Click);
            this.toolTextFilterEndetMit.Click += new System.EventHandler(this.toolTextFilterEndetMit_Click);
            this.toolTextFilterEnhaeltNicht.Click += new System.EventHandler(this.toolTextFilterEnhaeltNicht_Click);
            this.toolTextFilterEnthaelt.Click += new System.EventHandler(this.toolTextFilterEnthaelt_Click);
            this.toolTextFilterGleich.Click += new System.EventHandler(this.toolTextFilterGleich_Click);
            this.toolTextFilterNichtGleich.Click += new System.EventHandler(this.toolTextFilterNichtGleich_Click);

            // The custom number item uses the generic handler, which passes None for both
            // conditions.
            this.toolZahlenFilterBenutzerdefiniert.Click += new System.EventHandler(this.toolZahlenFilter_Click);
            this.toolZahlenFilterGroesserAls.Click += new System.EventHandler(this.toolZahlenFilterGroesserAls_Click);
            this.toolZahlenFilterGroesserGleich.Click += new System.EventHandler(this.toolZahlenFilterGroesserGleich_Click);
            this.toolZahlenFilterIstGleich.Click += new System.EventHandler(this.toolZahlenFilterIstGleich_Click);
            this.toolZahlenFilterIstNichtGleich.Click += new System.EventHandler(this.toolZahlenFilterIstNichtGleich_Click);
            this.toolZahlenFilterKleinerAls.Click += new System.EventHandler(this.toolZahlenFilterKleinerAls_Click);
            this.toolZahlenFilterKleinerGleich.Click += new System.EventHandler(this.toolZahlenFilterKleinerGleich_Click);
            this.toolZahlenFilterZwischen.Click += new System.EventHandler(this.toolZahlenFilterZwischen_Click);
        }
        #endregion

        #region Public Properties

        protected ToolStripControlHost StatistikControlHost { get; private set; }
        protected ColumnHeaderContextMenuStripControlHost MainControlHost { get; set; }
        /// <summary>
        /// Passes through to the host created in Initialize, so it is available as soon as a
        /// constructor has run.
        /// </summary>
        protected GridColumnHeaderDropDownControl MainControl
        {
            get
            {
                return MainControlHost.GridColumnHeaderDropDownControl;
            }
        }

        public GridControl GridControl { get; set; }
        /// <summary>
        /// Set only by Show(GridColumn); the Opening and Opened handlers need it and stop without
        /// it.
        /// </summary>
        public GridColumn CurrentGridColumn { get; private set; }
        public bool IsNumberColumn { get; private set; }
        public IColumnFilterExpression Filter { get; private set; }
        /// <summary>
        /// Reset to null on every Opening and filled only after the delayed tick, so readers such
        /// as the filter dialogs may see null.
        /// </summary>
        public List<object> DistinctWerte { get; private set; }
        public Statistik Statistik { get; private set; }
        #endregion

        #region Public Members
        /// <summary>
        /// Returns true when fewer than 200 ms have passed since the last recorded close, e.g.
        /// closed at tick 10000 and called at 10150 gives 150, which is true, while 10250 gives
        /// false. The int subtraction runs unchecked, so the difference stays right when TickCount
        /// wraps. The first call, with nothing recorded, stores the current tick and returns false,
        /// so another call within 200 ms returns true even without a close.
        /// </summary>
        public static bool CheckLastClosed()
        {
            if (_LastClosedTick == 0)
            {
                _LastClosedTick = Environment.TickCount;
                return false;
            }
            return Environment.TickCount - _LastClosedTick < 200;
        }
        /// <summary>
        /// Throws on a null column. The strip is anchored at the column's right edge and the bottom
        /// of row 0 and opens BelowLeft, so it extends leftwards under the header.
        /// </summary>
        public void Show(GridColumn gridCol)
        {
            if (gridCol == null) throw new ArgumentNullException("2905201341641: gridCol==null");
            this.CurrentGridColumn = gridCol;

            var grid = gridCol.FlexGrid;
            var col = gridCol.FlexGridColumn;
            // Fixed and frozen columns do not scroll, so they get no offset. For example, with one
            // fixed and one frozen column, SafeIndex 0 and 1 use 0 and SafeIndex 2 adds the
            // horizontal scroll position.
            int offset = grid.Cols.Fixed + grid.Cols.Frozen > col.SafeIndex ? 0 : grid.ScrollPosition.X;

            this.Show(this.GridControl.Grid, new Point(gridCol.FlexGridColumn.Right + offset, this.GridControl.Grid.Rows[0].Bottom), ToolStripDropDownDirection.BelowLeft);
        }
        #endregion

        #region Events
        /// <summary>
        /// Clearing the cached values first keeps an earlier opening's statistics from being shown.
        /// The strip cancels itself when grid, column or its flex column is missing.
        /// </summary>
        private void ColumnHeaderContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            this.DistinctWerte = null;
            this.Statistik = null;
            if (this.GridControl == null || this.CurrentGridColumn == null || this.CurrentGridColumn.FlexGridColumn == null)
            {
                e.Cancel = true;
                return;
            }
            // Sorting is offered only when both the column and the whole grid allow it. A
            // direction is checked only when this column is the grid's current sort column with
            // that direction.
            this.toolSortAsc.Enabled = this.CurrentGridColumn.FlexGridColumn.AllowSorting && this.GridControl.AllowSorting;
            this.toolSortDesc.Enabled = this.CurrentGridColumn.FlexGridColumn.AllowSorting && this.GridControl.AllowSorting;
            this.toolSortAsc.Checked =
                (object.ReferenceEquals(this.GridControl.Grid.SortColumn, this.CurrentGridColumn.FlexGridColumn)
                && this.CurrentGridColumn.FlexGridColumn.Sort == SortFlags.Ascending);
            this.toolSortDesc.Checked =
                (object.ReferenceEquals(this.GridControl.Grid.SortColumn, this.CurrentGridColumn.FlexGridColumn)
                && this.CurrentGridColumn.FlexGridColumn.Sort == SortFlags.Descending);

            // The type is treated as numeric when DataType.IsPrimitive, so bool and char get the
            // number submenu, while decimal and DateTime, which are not primitive, get the text
            // submenu.
            this.IsNumberColumn = this.CurrentGridColumn.DataType.IsPrimitive;
            this.toolTextfilter.Visible = !this.IsNumberColumn;
            this.toolZahlenfilter.Visible = this.IsNumberColumn;
            var textFilter = this.CurrentGridColumn.Filter as ColumnTextFilter;
            var zahlFilter = this.CurrentGridColumn.Filter as ColumnZahlFilter;
            this.toolTextfilter.Checked = textFilter != null;
            this.toolZahlenfilter.Checked = zahlFilter != null;

            // A preset is checked only when it is the first condition and no second condition
            // exists. Any other text filter, such as Contains combined with EndsWith, checks the
            // custom item instead.
            this.toolTextFilterBeginntMit.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.StartsWith && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterEndetMit.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.EndsWith && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterEnhaeltNicht.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.NotContains && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterEnthaelt.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.Contains && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterGleich.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.Equal && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterNichtGleich.Checked = textFilter != null && textFilter.TextFilterType1 == TextFilterType.NotEqual && textFilter.TextFilterType2 == TextFilterType.None;
            this.toolTextFilterBenutzerdefiniert.Checked = textFilter != null && !this.toolTextFilterBeginntMit.Checked && !this.toolTextFilterEndetMit.Checked && !this.toolTextFilterEnhaeltNicht.Checked && !this.toolTextFilterEnthaelt.Checked && !this.toolTextFilterGleich.Checked && !this.toolTextFilterNichtGleich.Checked;

            this.toolZahlenFilterGroesserAls.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.Greater && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            this.toolZahlenFilterGroesserGleich.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.GreaterEqual && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            this.toolZahlenFilterIstGleich.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.Equal && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            this.toolZahlenFilterIstNichtGleich.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.NotEqual && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            this.toolZahlenFilterKleinerAls.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.Less && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            this.toolZahlenFilterKleinerGleich.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.LessEqual && zahlFilter.ZahlFilterType2 == ZahlFilterType.None;
            // Between matches only GreaterEqual followed by LessEqual; a filter of Greater with
            // Less is shown as custom.
            this.toolZahlenFilterZwischen.Checked = zahlFilter != null && zahlFilter.ZahlFilterType1 == ZahlFilterType.GreaterEqual && zahlFilter.ZahlFilterType2 == ZahlFilterType.LessEqual;
            this.toolZahlenFilterBenutzerdefiniert.Checked = zahlFilter != null && !this.toolZahlenFilterGroesserAls.Checked && !this.toolZahlenFilterGroesserGleich.Checked && !this.toolZahlenFilterIstGleich.Checked && !this.toolZahlenFilterIstNichtGleich.Checked && !this.toolZahlenFilterKleinerAls.Checked && !this.toolZahlenFilterKleinerGleich.Checked && !this.toolZahlenFilterZwischen.Checked;
            // Removal is enabled for a filter of any type, including filters that are neither text
            // nor number filters.
            this.toolRemoveFilter.Text = string.Format(GridControl_Resources.RemoveColumnFilter, this.CurrentGridColumn.Caption);
            this.toolRemoveFilter.Enabled = this.CurrentGridColumn.Filter != null;
            // Fills the control while DistinctWerte is still null; the timer tick fills it again
            // once values are computed.
            this.MainControl.FillValues();
        }

        /// <summary>
        /// The WinForms timer ticks on the UI thread, so the statistics work runs there at least
        /// 100 ms after the strip has opened.
        /// </summary>
        private void ColumnHeaderContextMenuStrip_Opened(object sender, EventArgs e)
        {
            this._InitializeTimer = new Timer();
            this._InitializeTimer.Interval = 100;
            this._InitializeTimer.Tick += _InitializeTimer_Tick;
            this._InitializeTimer.Start();
        }

        /// <summary>
        /// The timer is disposed first so the work runs once. The tick returns quietly if grid,
        /// column or main control have gone away in the meantime.
        /// </summary>
        void _InitializeTimer_Tick(object sender, EventArgs e)
        {
            this._InitializeTimer.Dispose();
            this._InitializeTimer = null;
            if (this.GridControl == null || this.CurrentGridColumn == null || this.MainControl == null) return;

            using (new WaitCursor())
            {
                try
                {
                    // Only filters of other columns are collected, skipping any column that shares
                    // the current column's filter instance. With A filtered, current B filtered
                    // and C unfiltered, only A is used, so B's list is not limited to the values
                    // that already pass its own filter.
                    List<GridColumn> filteredColumns = new List<GridColumn>();
                    foreach (GridColumn gcol in this.GridControl.GridColumns)
                    {
                        if (gcol.Filter != null && !object.ReferenceEquals(gcol.Filter, this.CurrentGridColumn.Filter))
                        {
                            filteredColumns.Add(gcol);
                        }
                    }
                    ITypedList resultDataSource = this.GridControl.DataSourceAsITypedList;
                    if (filteredColumns.Count > 0)
                    {
                        string filter = this.GridControl.BuildColumnFilter(filteredColumns);
                        // A non-empty filter string wraps the grid's source in a temporary
                        // DataSource; otherwise the statistics run on the unfiltered source.
                        if (!String.IsNullOrEmpty(filter))
                        {
                            DataSource tempDataSource = new DataSource(resultDataSource, true);
                            tempDataSource.FilterExpression = filter;
                            resultDataSource = tempDataSource;
                        }
                    }
                    // Statistics are looked up by the column's Name. Duplicates in the values are
                    // removed with the shared default comparer.
                    this.Statistik = Statistik.Create(resultDataSource, this.CurrentGridColumn.Name);
                    if (this.Statistik != null && this.Statistik.Werte != null)
                    {
                        var distinctWerte = this.Statistik.Werte.Distinct(BriveVik.Common.Comparison.DefaultComparer.Default);
                        this.DistinctWerte = new List<object>(distinctWerte);
                    }
                    if (this.MainControl != null)
                        this.MainControl.FillValues();
                }
                catch (Exception eex)
                {
                    // Errors are reported rather than rethrown. Statistik may then stay set while
                    // DistinctWerte stays null.
                    TraceHelper.TraceAndReportError(eex, true, true);
                }
            }
        }

        private void ColumnHeaderContextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
        }
        /// <summary>
        /// The close time feeds CheckLastClosed. Disposal is queued through Deferrer rather than
        /// done inside this handler, and after it the instance cannot be shown again.
        /// </summary>
        private void ColumnHeaderContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _LastClosedTick = Environment.TickCount;
            Deferrer.EnqueueDeferredAction(delegate { this.Dispose(); });
        }
        /// <summary>
        /// The strip is hidden before filtering runs. If filtering throws, the error is shown over
        /// the grid's window and the current column's filter is set to null.
        /// </summary>
        public void Apply()
        {
            this.Hide();
            try
            {
                this.GridControl.ApplyColumnFilter(GridControl.FilterMode.Undefined, false);
            }
            catch (Exception eex)
            {
                TraceHelper.DisplayError(this.GridControl.ToIWindow(), eex, GridControl_Resources.ErrSetFilter, true, true);
                if (this.CurrentGridColumn != null)
                    this.CurrentGridColumn.Filter = null;
            }
        }
        private void toolSortDesc_Click(object sender, EventArgs e)
        {
            // Sorting addresses the column by its SafeIndex in the flex grid.
            this.GridControl.SortColumnDesc(this.CurrentGridColumn.FlexGridColumn.SafeIndex);
        }

        private void toolSortAsc_Click(object sender, EventArgs e)
        {
            this.GridControl.SortColumnAsc(this.CurrentGridColumn.FlexGridColumn.SafeIndex);
        }
        /// <summary>
        /// The label is rebuilt on each opening from the cached Statistik, which is null if the
        /// delayed tick has not finished. Any exception leaves the text empty.
        /// </summary>
        private void toolStatistik_DropDownOpening(object sender, EventArgs e)
        {
            this.StatistikControlHost.AutoSize = false;
            Label lb = (Label)this.StatistikControlHost.Control;
            lb.AutoSize = false;
            lb.Text = "";
            try
            {
                lb.Text = this.GridControl.CalcStatistikForColumn(this.CurrentGridColumn.FlexGridColumn.SafeIndex, this.Statistik, true);
            }
            catch { }

            Size sz = TextRenderer.MeasureText(lb.Text, lb.Font);
            // One extra font line is added to the measured height, e.g. 180×45 with a 15 px font
            // becomes 180×60. The host is sized to the label because its AutoSize is off.
            sz = new Size(sz.Width, sz.Height + (int)lb.Font.GetHeight());

            lb.Size = sz;

            lb.BackColor = this.BackColor;
            lb.ForeColor = this.ForeColor;

            this.StatistikControlHost.Size = lb.Size;
        }

        #region Filtering

        #region Remove filter

        /// <summary>
        /// Clearing the filter and calling Apply refilters the grid without this column.
        /// </summary>
        private void toolRemoveFilter_Click(object sender, EventArgs e)
        {
            this.CurrentGridColumn.Filter = null;
            this.Apply();
        }
        #endregion

        #region Text
        /// <summary>
        /// An existing text filter is reused when both defaults are None (custom), or when its two
        /// types equal the defaults exactly; otherwise a new filter starts from the defaults. For
        /// example, an existing Contains/None filter is edited by Contains or custom, but EndsWith
        /// starts a new one. A non-text filter casts to null.
        /// </summary>
        private DialogResult ShowTextUserFilter(TextFilterType default1, TextFilterType default2)
        {
            ColumnTextFilter filter = this.CurrentGridColumn.Filter as ColumnTextFilter;
            // This condition is false only when both defaults are None.
            if (filter != null && (default1 != default2 || default1 != TextFilterType.None))
            {
                if (filter.TextFilterType1 != default1 || filter.TextFilterType2 != default2)
                    filter = null;
            }
            if (filter == null)
            {
                filter = new ColumnTextFilter();
                filter.TextFilterType1 = default1;
                filter.TextFilterType2 = default2;
            }
            DlgTextUserFilter dlg = new DlgTextUserFilter();
            dlg.Filter = filter;
            dlg.ColumnHeaderContextMenuStrip = this;
            dlg.DistinctWerte = this.DistinctWerte;
            DialogResult result = dlg.ShowDialog(this.GridControl);
            // Only OK stores the dialog's filter and applies it; any other result leaves the
            // column's Filter reference unassigned.
            if (result == DialogResult.OK)
            {
                this.CurrentGridColumn.Filter = dlg.Filter;
                this.Apply();
            }
            return result;
        }
        /// <summary>
        /// Each preset passes its type as the first condition and None as the second, matching the
        /// checks made in Opening.
        /// </summary>
        private void toolTextFilterNichtGleich_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.NotEqual, TextFilterType.None);
        }

        private void toolTextFilterGleich_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.Equal, TextFilterType.None);
        }

        private void toolTextFilterEnthaelt_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.Contains, TextFilterType.None);
        }

        private void toolTextFilterEnhaeltNicht_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.NotContains, TextFilterType.None);
        }

        private void toolTextFilterEndetMit_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.EndsWith, TextFilterType.None);
        }

        /// <summary>
        /// Passing None twice opens the dialog on the column's current text filter, whatever its
        /// types.
        /// </summary>
        private void toolTextFilterBenutzerdefiniert_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.None, TextFilterType.None);
        }

        private void toolTextFilterBeginntMit_Click(object sender, EventArgs e)
        {
            this.ShowTextUserFilter(TextFilterType.StartsWith, TextFilterType.None);
        }
        #endregion

        #region Zahl
        /// <summary>
        /// Uses the same reuse rule as the text version, e.g. an existing GreaterEqual/None filter
        /// is reused by GreaterEqual but replaced when Between asks for GreaterEqual/LessEqual.
        /// </summary>
        private DialogResult ShowZahlUserFilter(ZahlFilterType default1, ZahlFilterType default2)
        {
            ColumnZahlFilter filter = this.CurrentGridColumn.Filter as ColumnZahlFilter;
            if (filter != null && (default1 != default2 || default1 != ZahlFilterType.None))
            {
                if (filter.ZahlFilterType1 != default1 || filter.ZahlFilterType2 != default2)
                    filter = null;
            }
            if (filter == null)
            {
                filter = new ColumnZahlFilter();
                filter.ZahlFilterType1 = default1;
                filter.ZahlFilterType2 = default2;
            }
            DlgZahlUserFilter dlg = new DlgZahlUserFilter();
            dlg.Filter = filter;
            dlg.ColumnHeaderContextMenuStrip = this;
            dlg.DistinctWerte = this.DistinctWerte;
            DialogResult result = dlg.ShowDialog(this.GridControl);
            if (result == DialogResult.OK)
            {
                this.CurrentGridColumn.Filter = dlg.Filter;
                this.Apply();
            }
            return result;
        }
        private void toolZahlenFilter_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.None, ZahlFilterType.None);
        }

        /// <summary>
        /// Between is the only preset with two conditions: greater-or-equal, then less-or-equal.
        /// </summary>
        private void toolZahlenFilterZwischen_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.GreaterEqual, ZahlFilterType.LessEqual);
        }

        private void toolZahlenFilterKleinerGleich_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.LessEqual, ZahlFilterType.None);
        }

        private void toolZahlenFilterKleinerAls_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.Less, ZahlFilterType.None);
        }

        private void toolZahlenFilterIstNichtGleich_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.NotEqual, ZahlFilterType.None);
        }

        private void toolZahlenFilterIstGleich_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.Equal, ZahlFilterType.None);
        }

        private void toolZahlenFilterGroesserGleich_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.GreaterEqual, ZahlFilterType.None);
        }

        private void toolZahlenFilterGroesserAls_Click(object sender, EventArgs e)
        {
            this.ShowZahlUserFilter(ZahlFilterType.Greater, ZahlFilterType.None);
        }
        #endregion
        #endregion
        #endregion
    }
}
