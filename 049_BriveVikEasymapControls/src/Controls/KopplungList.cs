/*
 * Hosts a grid in which each row pairs a table with one of its key columns and a layer, and shows
 * a small match image and a remove button per row. Choices for the Table, Column and Layer editors
 * come from handlers that ask the host through TableEnumerator, AvailableLayersRequested and the
 * table's own column list. A preset layer can replace the Layer column entirely. Rows loaded by
 * Add or cleared by Clear go through a shared suspend counter, so only user edits run
 * grid_CellValueChanged, which fixes up the column choice, recomputes the match image with
 * CalcMatch and raises SettingsChanged. The host learns about removals through ItemRemoved and
 * about whether the statistics dialog can open through CanShowZuordnungsstatistikChanged.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Matching;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Maps.Providers.Browsing.UIDescriptor;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Column = BriveVik.Data.Common.Column;

namespace BriveVik.Easymap.Controls.Controls
{
    public class KopplungList : UserControl, ISupportInitialize, IMinimumSizeEx
    {
        /// <summary>
        /// Set by Dispose and checked by CalcMatch, so a match calculation queued by Add that runs
        /// after disposal does nothing.
        /// </summary>
        bool m_bDisposed = false;
        /// <summary>
        /// Last factor passed on to the grid in ScaleControl; it starts as the default SizeF (0,
        /// 0), so the first nonzero factor is always applied.
        /// </summary>
        SizeF _LastScaleFactor;
        /// <summary>
        /// Backing field for PresetLayer; while not null, every row is matched against this one
        /// layer and the Layer column is hidden.
        /// </summary>
        WindowlessComponent m_presetLayer;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView grid;
        private DataGridViewContextMenu dataGridViewContextMenu1;
        private UITypeDescriptorColumn Table;
        private UITypeDescriptorColumn Column;
        private UITypeDescriptorColumn Layer;
        private DataGridViewImageColumn Match;
        private DataGridViewButtonColumn Remove;

        public KopplungList()
        {
            InitializeComponent();

            // Clearing the image, the null value and the cell template keeps Match cells empty
            // until CalcMatch stores an image, instead of showing the image cell's built-in
            // placeholder.
            Match.Image = null;
            Match.DefaultCellStyle.NullValue = null;
            Match.CellTemplate = new DataGridViewImageCellNoDefaultImage();

            grid.ShowCellToolTips = false;
        }

        protected override void Dispose(bool disposing)
        {
            m_bDisposed = true;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // ScaleControl can be called repeatedly with the same factor; the grid is scaled only
            // when the factor differs from the last one it received, so one change is not applied
            // twice.
            if (_LastScaleFactor != factor)
            {
                grid.ScaleControl(factor, false);
                _LastScaleFactor = factor;
            }
        }

        /// <summary>
        /// With AutoSize the helper computes the size; otherwise it is derived from the child
        /// controls, here the grid, for the proposed size.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                return AutoSizeHelper.GetPreferredAutoSize(this);
            }
            else
            {
                return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
            }
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size s = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
            return s;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IEnumerable<ILTComponent> TableEnumerator { get; set; }

        /// <summary>
        /// Reads the three editable cells and the row tag; the direct casts require each cell to
        /// hold null or the expected type.
        /// </summary>
        private RowValues FromDataGridRow(DataGridViewRow row)
        {
            RowValues v = new RowValues();
            v.DataSource = (ILTComponent)row.Cells[Table.Index].Value;
            v.BoundColumn = (Column)row.Cells[Column.Index].Value;
            v.BoundLayer = (ILTComponent)row.Cells[Layer.Index].Value;
            v.Tag = row.Tag;
            return v;
        }

        /// <summary>
        /// The suspend counter is raised around the clear so grid_CellValueChanged ignores anything
        /// the grid raises meanwhile, and no SettingsChanged is sent for a programmatic reset.
        /// </summary>
        public void Clear()
        {
            _SuspendCellChanged++;
            try
            {
                grid.Rows.Clear();
            }
            finally
            {
                _SuspendCellChanged--;
            }
        }

        /// <summary>
        /// Loads one row from code without raising SettingsChanged or asking AutoChooseColumn: with
        /// the counter above zero, grid_CellValueChanged returns at once for the cell writes. The
        /// Match cell starts null and gets its image later.
        /// </summary>
        public void Add(RowValues rv)
        {
            _SuspendCellChanged++;
            try
            {
                int iRow = grid.Rows.Add();
                grid.Rows[iRow].Cells[Table.Index].Value = rv.DataSource;
                grid.Rows[iRow].Cells[Column.Index].Value = rv.BoundColumn;
                grid.Rows[iRow].Cells[Layer.Index].Value = rv.BoundLayer;
                grid.Rows[iRow].Cells[Match.Index].Value = null;
                grid.Rows[iRow].Tag = rv.Tag;
                // CalcMatch is queued instead of run inline. The deferred action looks up the
                // added row's index when it runs and skips the row if it has been removed; it
                // suspends the cell handler like Add, so the Match cell writes raise nothing.
                DataGridViewRow addedRow = grid.Rows[iRow];
                Deferrer.EnqueueDeferredAction(() =>
                {
                    if (addedRow.DataGridView != grid) return;
                    _SuspendCellChanged++;
                    try
                    {
                        CalcMatch(addedRow.Index);
                    }
                    finally
                    {
                        _SuspendCellChanged--;
                    }
                });
            }
            finally
            {
                _SuspendCellChanged--;
            }

            AutoSizeHelper.NotifyPreferredSizeChanged(this);
        }

        /// <summary>
        /// Lazy: each enumeration walks the grid rows as they are at that moment, and the trailing
        /// row the grid offers for new input is skipped.
        /// </summary>
        public IEnumerable<RowValues> CurrentItems
        {
            get
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow) continue;
                    RowValues v = FromDataGridRow(row);
                    yield return v;
                }
            }
        }

        private void Layer_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            // Layer cells are shown through EbenenTypeDescriptor, which files geographic layers
            // under one top category and other components under another.
            var ud = new EbenenTypeDescriptor();
            e.Descriptor = ud;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowlessComponent PresetLayer
        {
            get
            {
                return m_presetLayer;
            }
            set
            {
                // Hiding the Layer column also changes which layer CalcMatch uses: it reads the
                // row's Layer cell only while the column is visible, so a value left in that cell
                // is ignored once a preset is set.
                m_presetLayer = value;
                Layer.Visible = (m_presetLayer == null);
            }
        }

        /// <summary>
        /// Raised when a Layer cell needs its choices and no preset layer is set; the handler gets
        /// the row's Table value and is expected to fill AvailableLayers.
        /// </summary>
        public event EventHandler<AvailableLayersEventArgs> AvailableLayersRequested;

        // Ebene, gebunden an Table
        private void Layer_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            // With a preset layer, the only choice offered is that layer.
            if (PresetLayer != null)
            {
                e.DataSource = new WindowlessComponent[] { PresetLayer };
                return;
            }

            // The cell is looked up by the name given to the Table column in InitializeComponent.
            object value = grid.Rows[e.RowIndex].Cells["Table"].Value;
            ILTComponent ds = (ILTComponent)value;
            if (ds == null) return;

            // Without a Table value or a subscriber, e.DataSource is left unset, so the editor
            // gets no list from here.
            if (AvailableLayersRequested == null) return;

            var args = new AvailableLayersEventArgs(ds);
            AvailableLayersRequested(this, args);

            e.DataSource = args.AvailableLayers;
        }

        private void Column_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            e.Descriptor = UITypeDescriptor.Default;
        }

        // Spalte, gebunden an Table
        private void Column_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            // Choices are the non-hidden columns of the row's table; when the row has no table or
            // the table yields no data source, nothing is offered.
            object value = grid.Rows[e.RowIndex].Cells["Table"].Value;
            ILTComponent ds = (ILTComponent)value;
            if (ds == null)
            {
                return;
            }

            var tc = ds.ToDataSource();
            if (tc == null)
            {
                return;
            }

            e.DataSource = tc.Columns.ColumnsNotHidden;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TableUIDescriptor { get; set; }

        // Tabelle
        private void Table_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            // A descriptor supplied by the host wins; otherwise the default descriptor is used.
            if (TableUIDescriptor != null)
            {
                e.Descriptor = TableUIDescriptor;
            }
            else
            {
                e.Descriptor = UITypeDescriptor.Default as UITypeDescriptor;
            }
        }

        private void Table_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            // The host's enumerator is handed over as the editor's list, so the Table choices are
            // whatever it yields when the editor enumerates it.
            e.DataSource = TableEnumerator;
        }

        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Errors the grid reports through DataError are not thrown as exceptions.
            e.ThrowException = false;
        }

        private void Grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            DataGridViewRow row = grid.Rows[e.RowIndex];
            if (row.IsNewRow)
            {
                row.Cells[Match.Index].Value = null;
                if (PresetLayer != null)
                {
                    row.Cells[Layer.Index].Value = PresetLayer;
                }
            }
        }

        public delegate void AutoChooseColumnHandler(object sender, AutoChooseColumnEventArgs e);
        public event AutoChooseColumnHandler AutoChooseColumn;

        /// <summary>
        /// Returns null when no handler is attached. Otherwise the handler receives the row's
        /// values plus the table's non-hidden columns, an empty array when there is no data source,
        /// and picks one through SelectColumn, which may stay null.
        /// </summary>
        private Column GetInitialColumn(DataGridViewRow row)
        {
            if (AutoChooseColumn == null) return null;

            RowValues v = FromDataGridRow(row);
            IDataSource ds = v.DataSource.ToDataSource();
            IEnumerable<Column> columns = new Column[0];
            if (ds != null)
            {
                columns = ds.Columns.ColumnsNotHidden;
            }
            AutoChooseColumnEventArgs ev = new AutoChooseColumnEventArgs(v, columns);
            AutoChooseColumn(this, ev);
            return ev.SelectColumn;
        }

        public event EventHandler SettingsChanged;
        /// <summary>
        /// Nesting counter rather than a flag: Add, Clear, the deferred match and
        /// grid_CellValueChanged each increment it and decrement it in finally blocks. Suppression
        /// ends only when the outermost section exits. Example: Add sets it to 1, its cell writes
        /// see 1 and are ignored, and its finally returns it to 0.
        /// </summary>
        int _SuspendCellChanged = 0;

        // eventuelle values vom grid/table
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Reacts only to changes made while the counter is 0, that is, edits through the grid
            // itself. Row index -1 is the header row and is ignored.
            if (_SuspendCellChanged > 0)
            {
                return;
            }

            if (e.RowIndex > -1)
            {
                // Raised before other cells are touched, so the writes to Column and Match below
                // don't re-enter this handler.
                _SuspendCellChanged++;
                try
                {
                    try
                    {
                        // A new table keeps the chosen column only if it has a column of the same
                        // name. Example: switching between two tables that both have that column
                        // name leaves the cell as it is; otherwise AutoChooseColumn proposes one,
                        // or the cell becomes null.
                        if (e.ColumnIndex == grid.Columns.IndexOf(Table))
                        {
                            DataGridViewRow r = grid.Rows[e.RowIndex];

                            IDataSource ds = r.Cells[e.ColumnIndex].Value.ToDataSource();
                            if (ds == null)
                            {
                                r.Cells[Column.Name].Value = null;
                            }
                            else
                            {
                                Column columnSelected = r.Cells[Column.Name].Value as Column;
                                if (columnSelected == null || !ds.Columns.Contains(columnSelected.Name))
                                {
                                    r.Cells[Column.Name].Value = GetInitialColumn(r);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // In finally, so the Match image is recomputed for this row after any cell
                        // change, even when choosing the column throws.
                        CalcMatch(e.RowIndex);
                    }
                }
                finally
                {
                    _SuspendCellChanged--;
                }
                // Runs after the counter is lowered: it refreshes CanShowZuordnungsstatistik for
                // the edited values and then tells the host that the settings changed.
                grid_CurrentCellChanged(null, EventArgs.Empty);
                if (SettingsChanged != null)
                {
                    SettingsChanged(this, EventArgs.Empty);
                }
            }
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing on every dirty change makes CellValueChanged fire as soon as a value is
            // picked, not only when the cell loses focus.
            if (grid.IsCurrentCellDirty)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.CurrentCellChange);
            }
        }

        // match calculaten
        private void CalcMatch(int row)
        {
            // Can run from a queued action after disposal; the flag stops it there.
            if (m_bDisposed) return;
            var r = grid?.Rows[row];
            if (r == null) return;

            // The old image is detached from the cell before it is disposed, so the grid never
            // holds a disposed image. Any early return below leaves the cell empty.
            Image previousImage = r.Cells[Match.Index].Value as Image;
            r.Cells[Match.Index].Value = null;
            previousImage?.Dispose();

            IDataSource ds = r.Cells[Table.Index].Value.ToDataSource();
            if (ds == null) return;

            Column cl = r.Cells[Column.Index].Value as Column;
            if (cl == null) return;
            // A column remembered from an earlier table counts only if the current table still has
            // a column of that name.
            if (!ds.Columns.Contains(cl.Name)) return;

            // Layer.Visible is false exactly while PresetLayer is set, so this picks either the
            // preset or the row's own Layer cell.
            ILTComponent layer = PresetLayer;
            if (Layer.Visible)
            {
                layer = r.Cells[Layer.Index].Value as ILTComponent;
            }
            if (layer == null) return;

            var mi = new MatchStatistik();
            mi.SourceTable = ds;
            mi.SourceKeyColumnName = cl.Name;
            mi.TargetTable = layer;

            // Configured as a non-threaded quick test without visual mode; the result image is
            // read right after CalcMatch returns.
            mi.ThreadedCalculation = false;
            mi.QuickTest = true;
            mi.VisualMode = false;
            mi.CalcMatch();

            // The image is requested at 12 by 22; a null result leaves the cell empty.
            Image im = mi.GetResultImage(new Size(12, 22));
            if (im != null)
            {
                r.Cells[Match.Index].Value = im;
            }
            else if (im == null)
            {
                r.Cells[Match.Index].Value = im;
            }
        }

        public void ShowZuordnungsstatistik(IWin32Window owner)
        {
            // The dialog is created before the checks, and the using block disposes it on every
            // early return too.
            using (MatchViewDialog dlg = new MatchViewDialog())
            {
                if (grid.CurrentRow == null) return;
                int i = grid.CurrentRow.Index;
                if (i < 0) return;

                IDataSource table = grid.Rows[i].Cells[Table.Index].Value.ToDataSource();
                Column column = grid.Rows[i].Cells[Column.Index].Value as Column;
                GeographicLayer layer = grid.Rows[i].Cells[Layer.Index].Value as GeographicLayer;
                // A preset layer replaces the row's layer; only GeographicLayer values get a
                // dialog, and any other layer type ends the method.
                if (PresetLayer != null)
                {
                    layer = PresetLayer as GeographicLayer;
                }

                if (table == null || column == null || layer == null) return;

                dlg.ColumnName = column.Name;
                dlg.Layer = layer;
                dlg.Table = table;

                dlg.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Written by grid_CurrentCellChanged or the public setter; the setter raises no change
        /// event.
        /// </summary>
        private bool m_bCanShowZuordnungsstatistik = false;
        public bool CanShowZuordnungsstatistik
        {
            get
            {
                return m_bCanShowZuordnungsstatistik;
            }
            set
            {
                m_bCanShowZuordnungsstatistik = value;
            }
        }
        public event EventHandler CanShowZuordnungsstatistikChanged;
        /// <summary>
        /// Also called from grid_CellValueChanged after every edit. Starts from false and becomes
        /// true only when the current row has a GeographicLayer (or such a preset), a table and a
        /// column; the finally raises CanShowZuordnungsstatistikChanged on every path, early
        /// returns included.
        /// </summary>
        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // nicht da
                m_bCanShowZuordnungsstatistik = false;

                // leer ?
                if (grid.CurrentRow == null) return;

                int i = grid.CurrentRow.Index;
                if (i < 0) return;

                GeographicLayer layer = grid.Rows[i].Cells[Layer.Index].Value as GeographicLayer;
                if (PresetLayer != null)
                {
                    layer = PresetLayer as GeographicLayer;
                }
                object table = grid.Rows[i].Cells[Table.Index].Value;
                object column = grid.Rows[i].Cells[Column.Index].Value;

                // Like ShowZuordnungsstatistik, a preset layer takes precedence over the row's cell.
                m_bCanShowZuordnungsstatistik = (layer != null && table != null && column != null);

            }
            finally
            {
                if (CanShowZuordnungsstatistikChanged != null)
                {
                    CanShowZuordnungsstatistikChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler<ItemRemovedEventArgs> ItemRemoved;
        /// <summary>
        /// A Match click opens the statistics dialog for the current row, making the clicked cell
        /// current first if there is none. Header clicks have row index -1 and are ignored.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Match
            if (e.ColumnIndex == Match.Index && e.RowIndex >= 0)
            {
                if (grid.CurrentRow == null)
                {
                    grid.CurrentCell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                }
                ShowZuordnungsstatistik(this);
                return;
            }

            // x drücken und nicht die neue leere Zeile am Ende löschen
            if (e.ColumnIndex == Remove.Index && e.RowIndex >= 0 && grid.CurrentRow != null)
            {
                // DataGridView does not allow removing its new-input row, so a click there does
                // nothing. ItemRemoved is raised before the row leaves the grid, with the values
                // read from it; the removal then raises RowsRemoved, which updates the preferred
                // size.
                if (grid.Rows[grid.CurrentRow.Index].IsNewRow) return;
                if (ItemRemoved != null)
                {
                    var v = FromDataGridRow(grid.CurrentRow);
                    ItemRemoved(this, new ItemRemovedEventArgs(v));
                }
                grid.Rows.Remove(grid.CurrentRow);
            }
        }

        #region Verbatim generated

        /// <summary>
        /// Forwarded to the grid so designer code can batch its initialization.
        /// </summary>
        public void BeginInit()
        {
            ((ISupportInitialize)this.grid).BeginInit();
        }

        public void EndInit()
        {
            ((ISupportInitialize)this.grid).EndInit();
        }

        /// <summary>
        /// Row count changes notify the auto-size helper so a parent can re-measure the preferred
        /// size; both handlers are wired in InitializeComponent.
        /// </summary>
        private void grid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            AutoSizeHelper.NotifyPreferredSizeChanged(this);
        }

        private void grid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            AutoSizeHelper.NotifyPreferredSizeChanged(this);
        }

        /// <summary>
        /// Table, Column and Layer have fill weight 30 each and Match and Remove 5 each, so of the
        /// total 100 the first three each get 30% of the width. With Layer hidden by a preset, the
        /// visible weights sum to 70 and Table and Column each get 30/70, about 43%. User row
        /// deletion is off, so rows leave only through Remove or code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle tableCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(KopplungList));
            DataGridViewCellStyle columnCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle layerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle matchCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle removeCellStyle = new DataGridViewCellStyle();
            this.grid = new System.Windows.Forms.DataGridView();
            this.Table = new UITypeDescriptorColumn();
            this.Column = new UITypeDescriptorColumn();
            this.Layer = new UITypeDescriptorColumn();
            this.Match = new DataGridViewImageColumn();
            this.Remove = new DataGridViewButtonColumn();
            this.dataGridViewContextMenu1 = new DataGridViewContextMenu(this.components);
            ((ISupportInitialize)this.grid).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new DataGridViewColumn[] {
                this.Table,
                this.Column,
                this.Layer,
                this.Match,
                this.Remove});
            this.grid.ContextMenuStrip = this.dataGridViewContextMenu1;
            resources.ApplyResources(this.grid, "grid");
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.CellClick += new DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellValueChanged += new DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.CurrentCellChanged += new EventHandler(this.grid_CurrentCellChanged);
            this.grid.CurrentCellDirtyStateChanged += new EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.grid.DataError += new DataGridViewDataErrorEventHandler(this.grid_DataError);
            this.grid.RowsAdded += new DataGridViewRowsAddedEventHandler(this.grid_RowsAdded);
            this.grid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.grid_RowsRemoved);
            // 
            // Table
            // 
            this.Table.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Table.DefaultCellStyle = tableCellStyle;
            this.Table.FillWeight = 30F;
            resources.ApplyResources(this.Table, "Table");
            this.Table.Name = "Table";
            this.Table.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Table_DataSourceRequested);
            this.Table.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Table_UITypeDescriptorRequested);
            // 
            // Column
            // 
            this.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column.DefaultCellStyle = columnCellStyle;
            this.Column.FillWeight = 30F;
            resources.ApplyResources(this.Column, "Column");
            this.Column.Name = "Column";
            this.Column.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Column_DataSourceRequested);
            this.Column.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Column_UITypeDescriptorRequested);
            // 
            // Layer
            // 
            this.Layer.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Layer.DefaultCellStyle = layerCellStyle;
            this.Layer.FillWeight = 30F;
            resources.ApplyResources(this.Layer, "Layer");
            this.Layer.Name = "Layer";
            this.Layer.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Layer_DataSourceRequested);
            this.Layer.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Layer_UITypeDescriptorRequested);
            // 
            // Match
            // 
            this.Match.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            matchCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            matchCellStyle.NullValue = null;
            this.Match.DefaultCellStyle = matchCellStyle;
            this.Match.FillWeight = 5F;
            resources.ApplyResources(this.Match, "Match");
            this.Match.Name = "Match";
            this.Match.ReadOnly = true;
            this.Match.Resizable = DataGridViewTriState.False;
            // 
            // Remove
            // 
            this.Remove.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            removeCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            removeCellStyle.NullValue = "x";
            this.Remove.DefaultCellStyle = removeCellStyle;
            this.Remove.FillWeight = 5F;
            resources.ApplyResources(this.Remove, "Remove");
            this.Remove.Name = "Remove";
            this.Remove.ReadOnly = true;
            this.Remove.Resizable = DataGridViewTriState.False;
            this.Remove.Text = "x";
            this.Remove.UseColumnTextForButtonValue = true;
            // 
            // dataGridViewContextMenu1
            // 
            this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
            this.dataGridViewContextMenu1.ShowCutPaste = false;
            resources.ApplyResources(this.dataGridViewContextMenu1, "dataGridViewContextMenu1");
            // 
            // KopplungList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "KopplungList";
            ((ISupportInitialize)this.grid).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// DataGridViewImageCell's default new-row value is a placeholder picture; returning null
        /// keeps the Match cell of the input row blank.
        /// </summary>
        private class DataGridViewImageCellNoDefaultImage : DataGridViewImageCell
        {
            public override Object DefaultNewRowValue
            {
                get
                {
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Values of one row: table, key column, layer and the row tag that Add stores and
        /// FromDataGridRow reads back.
        /// </summary>
        public class RowValues
        {
            public ILTComponent DataSource { get; set; }
            public Column BoundColumn { get; set; }
            public ILTComponent BoundLayer { get; set; }
            public object Tag { get; set; }
        }

        /// <summary>
        /// DataSource is the row's Table value; AvailableLayers stays null unless the handler sets
        /// it, and its value becomes the Layer editor's data source.
        /// </summary>
        public class AvailableLayersEventArgs
        {
            public AvailableLayersEventArgs(object dataSource)
            {
                DataSource = dataSource;
            }
            public object DataSource { get; private set; }
            public List<WindowlessComponent> AvailableLayers { get; set; }
        }

        /// <summary>
        /// The handler reads RowValues and AvailableColumns and writes its choice to SelectColumn;
        /// leaving it null clears the Column cell.
        /// </summary>
        public class AutoChooseColumnEventArgs : EventArgs
        {
            public AutoChooseColumnEventArgs(RowValues currentValues, IEnumerable<Column> availableColumns)
            {
                RowValues = currentValues;
                AvailableColumns = availableColumns;
            }

            public RowValues RowValues { get; private set; }
            public IEnumerable<Column> AvailableColumns { get; private set; }
            public Column SelectColumn { get; set; }
        }

        /// <summary>
        /// RemovedItem carries the values read from the row just before it was removed.
        /// </summary>
        public class ItemRemovedEventArgs
        {
            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="ItemRemovedEventArgs" />-Klasse.
            /// </summary>
            public ItemRemovedEventArgs(RowValues removedItem)
            {
                RemovedItem = removedItem;
            }

            public RowValues RemovedItem { get; private set; }
        }

        internal class EbenenTypeDescriptor : WindowlessComponentTypeDescriptor
        {
            /// <summary>
            /// A GeographicLayer is described through its LogicalLayer by the layer descriptor; if
            /// that fails or obj is something else, the base descriptor is tried. On success one
            /// category is inserted at the front, Ebenen for geographic layers and Analysen
            /// otherwise, and SkipCategoriesHint is set to 1.
            /// </summary>
            public override bool GetTypeDescription(TypeDescription desc, Object obj, Object context, BriveVik.Drawing.Size imageSize, bool noImage)
            {
                bool bResult = false;

                if (obj is GeographicLayer)
                {
                    bResult = LayerUIDescriptor.Default.GetTypeDescription(desc, ((GeographicLayer)obj).LogicalLayer, context, imageSize, noImage);
                }

                if (bResult == false)
                {
                    bResult = base.GetTypeDescription(desc, obj, context, imageSize, noImage);
                }

                if (bResult)
                {
                    if (obj is GeographicLayer)
                    {
                        desc.SkipCategoriesHint = 1;
                        desc.Categories.Insert(0, new TypeDescription("Ebenen", null));
                    }
                    else
                    {
                        desc.SkipCategoriesHint = 1;
                        desc.Categories.Insert(0, new TypeDescription("Analysen", null));
                    }
                }

                return bResult;
            }

        }
    }
}
