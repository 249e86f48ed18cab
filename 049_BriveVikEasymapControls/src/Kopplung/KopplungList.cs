/*
 * Shows an editable grid of couplings in which each row pairs a table component, one of its
 * columns and a geographic structure, with a match-quality image and a remove button beside them.
 * Rows come in through Add or user edits. They go out through CurrentItems, which turns each
 * complete row into a StructuralKopplungDefinition via FromDataGridRow. Edits are committed at
 * once and reach grid_CellValueChanged, which clears or auto-chooses the column, recomputes the
 * match image and raises SettingsChanged. The depth counter _SuspendCellChanged keeps the
 * control's own cell writes out of that path. When PresetLayer is set, the layer column is hidden
 * and that structure is used for the rows instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Matching;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing.UIDescriptor;
using BriveVik.WindowlessComponents;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.Kopplung
{
    /// <summary>
    /// Forwards ISupportInitialize to the inner grid and answers IMinimumSizeEx by measuring its
    /// child controls, so a host can size the page without scroll bars.
    /// </summary>
    public class KopplungList : BriveVik.Common.Controls.Wizard.WizardPage, ISupportInitialize, IMinimumSizeEx
    {
        /// <summary>
        /// Backing field for PresetLayer; null means each row picks its own structure in the Layer
        /// column.
        /// </summary>
        private IGeographicStructure m_presetLayer;

        /// <summary>
        /// Written by grid_CurrentCellChanged and by the public setter; only the first of these
        /// raises CanShowZuordnungsstatistikChanged.
        /// </summary>
        private bool m_bCanShowZuordnungsstatistik;

        /// <summary>
        /// Owns the context menu created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.DataGridView grid;

        private DataGridViewContextMenu dataGridViewContextMenu1;

        private UITypeDescriptorColumn Table;

        private UITypeDescriptorColumn Column;

        private UITypeDescriptorColumn Layer;

        /// <summary>
        /// Each cell holds an image created by CalcMatch, which disposes the image it replaces.
        /// </summary>
        private DataGridViewImageColumn Match;

        private DataGridViewButtonColumn Remove;

        /// <summary>
        /// Items offered in the Table drop-down; Table_DataSourceRequested passes this value on as
        /// it is, including null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IEnumerable<ILTComponent> TableEnumerator { get; set; }

        /// <summary>
        /// Describes entries in the Table drop-down; when null, Table_UITypeDescriptorRequested
        /// falls back to UITypeDescriptor.Default.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TableUIDescriptor { get; set; }

        /// <summary>
        /// Setting a structure hides the Layer column and setting null shows it again; rows already
        /// in the grid are not recomputed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeographicStructure PresetLayer
        {
            get => m_presetLayer;
            set
            {
                m_presetLayer = value;
                // CalcMatch reads Layer.Visible to decide between the preset and the row's cell,
                // so this line keeps the two in step.
                this.Layer.Visible = ( m_presetLayer == null);
            }
        }

        /// <summary>
        /// Describes items in the Layer drop-down. It tries the layer descriptor for ILogicalLayer
        /// and falls back to the default descriptor, then inserts a category at index 0 by kind:
        /// logical layers, dynamic structures or anything else.
        /// </summary>
        internal class EbenenTypeDescriptor : WindowlessComponentTypeDescriptor
        {
            public override bool GetTypeDescription(TypeDescription desc, object obj, object context, BriveVik.Drawing.Size imageSize, bool noImage)
            {
                bool described = false;
                if (obj is ILogicalLayer)
                    described = LayerUIDescriptor.Default.GetTypeDescription(desc, (ILogicalLayer)obj, context, imageSize, noImage);
                // Reached when obj is not a layer or when the layer descriptor did not describe
                // it.
                if (!described)
                    described = UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
                // Categories are added only after a successful description; otherwise false is
                // returned and desc is left as the describers left it.
                if (described)
                {
                    if (obj is ILogicalLayer)
                    {
                        desc.SkipCategoriesHint = 1;
                        desc.Categories.Insert(0, new TypeDescription("Ebenen", (BriveVik.Drawing.IImage)null));
                    }
                    else if (obj is IDynamicGeographicStructure)
                    {
                        desc.SkipCategoriesHint = 1;
                        desc.Categories.Insert(0, new TypeDescription("Gebietsorganisation", (BriveVik.Drawing.IImage)null));
                    }
                    else
                    {
                        desc.SkipCategoriesHint = 1;
                        desc.Categories.Insert(0, new TypeDescription("Sonstige", (BriveVik.Drawing.IImage)null));
                    }
                }
                return described;
            }
        }

        /// <summary>
        /// New rows get no value from this cell type, so the Match cell of the new-row placeholder
        /// stays blank instead of showing the standard image cell's placeholder picture.
        /// </summary>
        private class DataGridViewImageCellNoDefaultImage : DataGridViewImageCell
        {
            public override object DefaultNewRowValue
            {
                get
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Checked by CalcMatch, because a deferred match calculation queued by Add can run after
        /// the control is disposed.
        /// </summary>
        private bool m_bDisposed;

        /// <summary>
        /// Lets ScaleControl skip rescaling the grid when it is called again with the same factor:
        /// two calls with 1.25 scale the grid once.
        /// </summary>
        private System.Drawing.SizeF _LastScaleFactor;

        /// <summary>
        /// Nesting depth of programmatic cell writes. While it is above zero, grid_CellValueChanged
        /// returns at once. Every increment is paired with a decrement in a finally block, so
        /// nested suspensions unwind correctly even after exceptions.
        /// </summary>
        private int _SuspendCellChanged;

        /// <summary>
        /// The default image is cleared at three levels (the column image, the style's null value
        /// and the cell template), so empty Match cells render blank.
        /// </summary>
        public KopplungList()
        {
            this.InitializeComponent();
            this.Match.Image = null;
            this.Match.DefaultCellStyle.NullValue = null;
            this.Match.CellTemplate = new DataGridViewImageCellNoDefaultImage();
            this.grid.ShowCellToolTips = false;
        }

        /// <summary>
        /// The flag is set before anything else, so a deferred CalcMatch that runs during or after
        /// disposal returns without touching the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.m_bDisposed = true;
            if (disposing && this.components != null)
                 this.components.Dispose();
            base.Dispose(disposing);
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            // The base call runs every time; only the extra grid scaling depends on the factor
            // having changed.
            base.ScaleControl(factor, specified);
            if (_LastScaleFactor != factor)
            {
                this.grid.ScaleControl(factor, false);
                _LastScaleFactor = factor;
            }
        }

        /// <summary>
        /// With AutoSize on, a helper computes the size; otherwise it is derived from the child
        /// controls within proposedSize.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            if (this.AutoSize)
                return AutoSizeHelper.GetPreferredAutoSize(this);
            return PreferredSizeCalculations.CalcPreferredSizeFromChilds((Control)this, proposedSize);
        }

        System.Drawing.Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            System.Drawing.Size scrollFreeMinimumSize = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds((Control)this);
            return scrollFreeMinimumSize;
        }
        /// <summary>
        /// Returns null when the row has no table, when no structure is found even after falling
        /// back to PresetLayer, or when the Column cell holds something other than a Column. An
        /// empty Column cell is accepted, so a row with table T, no column and layer L yields a
        /// definition whose BoundColumn is null. The row's Tag is carried over.
        /// </summary>
        private StructuralKopplungDefinition FromDataGridRow(DataGridViewRow row)
        {
            StructuralKopplungDefinition structuralKopplungDefinition = new StructuralKopplungDefinition();
            ILTComponent componentWithFriendlyName = row.Cells[this.Table.Index].Value as ILTComponent;
            BriveVik.Data.Common.Column column = row.Cells[this.Column.Index].Value as BriveVik.Data.Common.Column;
            IGeographicStructure structure = row.Cells[this.Layer.Index].Value as IGeographicStructure;
            // The preset only fills an empty Layer cell here; a structure already stored in the
            // cell wins.
            if (this.PresetLayer != null && structure == null)
                structure = this.PresetLayer;
            // The middle test reduces to structure == null, because the table was already checked.
            if (componentWithFriendlyName == null || structure == null && componentWithFriendlyName != null || row.Cells[this.Column.Index].Value != null && column == null)
                return (StructuralKopplungDefinition)null;
            structuralKopplungDefinition.DataSource = componentWithFriendlyName;
            structuralKopplungDefinition.BoundColumn = column;
            structuralKopplungDefinition.SampleStructure = structure;
            structuralKopplungDefinition.Tag = row.Tag;
            return structuralKopplungDefinition;
        }

        /// <summary>
        /// Suspends the change handler so that removing rows raises no SettingsChanged; RowsRemoved
        /// still fires and updates the preferred size.
        /// </summary>
        public void Clear()
        {
            this._SuspendCellChanged++;
            try
            {
                this.grid.Rows.Clear();
            }
            finally
            {
                this._SuspendCellChanged--;
            }
        }

        /// <summary>
        /// Writes all cells while suspended, so adding a row neither auto-chooses a column nor
        /// raises SettingsChanged. The row's Tag travels back out through FromDataGridRow.
        /// </summary>
        public void Add(StructuralKopplungDefinition rv)
        {
            this._SuspendCellChanged++;
            int iRow;
            try
            {
                iRow = this.grid.Rows.Add();
                this.grid.Rows[iRow].Cells[this.Table.Index].Value = (object)rv.DataSource;
                this.grid.Rows[iRow].Cells[this.Column.Index].Value = (object)rv.BoundColumn;
                this.grid.Rows[iRow].Cells[this.Layer.Index].Value = (object)rv.SampleStructure;
                this.grid.Rows[iRow].Cells[this.Match.Index].Value = (object)null;
                this.grid.Rows[iRow].Tag = rv.Tag;
                // The match image is computed later on the UI queue, not inline, so adding many
                // rows stays fast. The lambda looks up the added row's index when it runs and
                // skips the row if it has been removed; it suspends the cell handler like Add, so
                // the Match cell writes do not count as a user change. CalcMatch skips the work
                // once the control is disposed.
                DataGridViewRow addedRow = this.grid.Rows[iRow];
                Deferrer.EnqueueDeferredAction(() =>
                {
                    if (addedRow.DataGridView != this.grid)
                        return;
                    this._SuspendCellChanged++;
                    try
                    {
                        this.CalcMatch(addedRow.Index);
                    }
                    finally
                    {
                        this._SuspendCellChanged--;
                    }
                }, Deferrer.Priority.Default);
            }
            finally
            {
                this._SuspendCellChanged--;
            }
            // grid_RowsAdded has already notified during Rows.Add; this call repeats the
            // notification after all cells are filled.
            AutoSizeHelper.NotifyPreferredSizeChanged(this);
        }

        /// <summary>
        /// Lazy and re-evaluated on each enumeration. It skips the new-row placeholder and every
        /// row FromDataGridRow rejects, so incomplete rows never leave the control.
        /// </summary>
        public IEnumerable<StructuralKopplungDefinition> CurrentItems
        {
            get
            {
                foreach (DataGridViewRow row in (IEnumerable)this.grid.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        StructuralKopplungDefinition structuralKopplungDefinition = this.FromDataGridRow(row);
                        if (structuralKopplungDefinition != null)
                            yield return structuralKopplungDefinition;
                    }
                }
            }
        }

        private void Layer_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            e.Descriptor = (UITypeDescriptor)new KopplungList.EbenenTypeDescriptor();
        }

        /// <summary>
        /// Raised each time the Layer drop-down needs items, carrying the row's table; the handler
        /// fills AvailableStructures.
        /// </summary>
        public event AvailableStructuresEventHandler AvailableStructuresRequested;

        /// <summary>
        /// With a preset, only that structure is offered. Otherwise the list depends on the row's
        /// table. Without a table or a subscriber, DataSource is left unset.
        /// </summary>
        private void Layer_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            if (this.PresetLayer != null)
            {
                e.DataSource = (IEnumerable)new IGeographicStructure[1]
                {
                    this.PresetLayer
                };
            }
            else
            {
                // The cast assumes the Table cell holds an ILTComponent or null.
                ILTComponent componentWithFriendlyName = (ILTComponent)this.grid.Rows[((DataGridViewCellEventArgs)e).RowIndex].Cells["Table"].Value;
                if (componentWithFriendlyName == null)
                    return;
                AvailableStructuresEventHandler structuresRequested = this.AvailableStructuresRequested;
                if (structuresRequested == null)
                    return;
                AvailableStructuresEventArgs e1 = new AvailableStructuresEventArgs(componentWithFriendlyName);
                structuresRequested((object)this, e1);
                e.DataSource = (IEnumerable)e1.AvailableStructures;
            }
        }

        private void Column_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            e.Descriptor = UITypeDescriptor.Default;
        }

        /// <summary>
        /// Lists the non-hidden columns of the row's table. Nothing is set when the row has no
        /// table or the table yields no data source.
        /// </summary>
        private void Column_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            ILTComponent componentWithFriendlyName = (ILTComponent)this.grid.Rows[((DataGridViewCellEventArgs)e).RowIndex].Cells["Table"].Value;
            if (componentWithFriendlyName == null)
                return;
            IDataSource dataSource = componentWithFriendlyName.ToDataSource();
            if (dataSource == null)
                return;
            e.DataSource = (IEnumerable)dataSource.Columns.ColumnsNotHidden;
        }

        /// <summary>
        /// A caller-supplied descriptor takes precedence over the default one.
        /// </summary>
        private void Table_UITypeDescriptorRequested(
          object sender,
          UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            if (this.TableUIDescriptor != null)
                e.Descriptor = this.TableUIDescriptor;
            else
                e.Descriptor = UITypeDescriptor.Default;
        }

        private void Table_DataSourceRequested(
          object sender,
          UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            e.DataSource = (IEnumerable)this.TableEnumerator;
        }

        /// <summary>
        /// Keeps the grid from throwing on bad cell values and reports the exception through
        /// TraceHelper instead.
        /// </summary>
        private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            TraceHelper.TraceAndReportError((Exception)e.Exception, true, true);
        }

        /// <summary>
        /// Acts only on the new-row placeholder: it clears the match image and, when a preset
        /// exists, shows the preset structure in the Layer cell.
        /// </summary>
        private void Grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            DataGridViewRow row = this.grid.Rows[e.RowIndex];
            if (!row.IsNewRow)
                return;
            row.Cells[this.Match.Index].Value = (object)null;
            if (this.PresetLayer == null)
                return;
            row.Cells[this.Layer.Index].Value = (object)this.PresetLayer;
        }

        /// <summary>
        /// Lets a caller pick a column automatically once a row has a table and a structure.
        /// </summary>
        public event AutoChooseColumnHandler AutoChooseColumn;

        /// <summary>
        /// Returns null when nobody subscribes or the row is incomplete. Otherwise it passes the
        /// row's definition and the visible columns (an empty array when there is no data source)
        /// to the subscriber and returns its SelectColumn.
        /// </summary>
        private BriveVik.Data.Common.Column GetInitialColumn(DataGridViewRow row)
        {
            if (this.AutoChooseColumn == null)
                return (BriveVik.Data.Common.Column)null;
            StructuralKopplungDefinition definitionFromDataGrid = this.FromDataGridRow(row);
            if (definitionFromDataGrid == null)
                return (BriveVik.Data.Common.Column)null;
            IDataSource dataSource = definitionFromDataGrid.DataSource.ToDataSource();
            IEnumerable<BriveVik.Data.Common.Column> columns1 = (IEnumerable<BriveVik.Data.Common.Column>)new BriveVik.Data.Common.Column[0];
            if (dataSource != null)
                columns1 = dataSource.Columns.ColumnsNotHidden;
            AutoChooseColumnEventArgs e = new AutoChooseColumnEventArgs(definitionFromDataGrid, columns1);
            this.AutoChooseColumn((object)this, e);
            return e.SelectColumn;
        }

        /// <summary>
        /// A new table clears the column, because the old column belongs to another table. Then any
        /// change that leaves the column empty asks for a choice: picking table B empties Column,
        /// and GetInitialColumn fills it if the handler selects one.
        /// </summary>
        private void OnCellValueChanged(DataGridViewRow row, int changedColumnIndex)
        {
            if (changedColumnIndex == this.grid.Columns.IndexOf((DataGridViewColumn)this.Table))
                row.Cells[this.Column.Name].Value = (object)null;
            if (row.Cells[this.Column.Name].Value != null || this.AutoChooseColumn == null)
                return;
            row.Cells[this.Column.Name].Value = (object)this.GetInitialColumn(row);
        }

        public event EventHandler SettingsChanged;

        /// <summary>
        /// Header changes (row index -1) are ignored. The counter is raised so the writes made by
        /// OnCellValueChanged and CalcMatch do not re-enter this handler. CalcMatch sits in a
        /// finally block, so the image is refreshed even if the column logic throws.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this._SuspendCellChanged > 0)
                return;
            if (e.RowIndex > -1)
            {
                DataGridViewRow row = this.grid.Rows[e.RowIndex];
                this._SuspendCellChanged++;
                try
                {
                    try
                    {
                        this.OnCellValueChanged(row, e.ColumnIndex);
                    }
                    finally
                    {
                        this.CalcMatch(e.RowIndex);
                    }
                }
                finally
                {
                    this._SuspendCellChanged--;
                }
                // Called directly because the current cell has not moved, yet the statistics flag
                // depends on the values that just changed.
                this.grid_CurrentCellChanged((object)null, EventArgs.Empty);
                EventHandler settingsChanged = this.SettingsChanged;
                // Raised after the suspension ends, once per user edit, and not for rows written
                // by Add or Clear.
                if (settingsChanged != null)
                    settingsChanged((object)this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Commits a dirty edit immediately, so picking a drop-down value raises CellValueChanged
        /// at once instead of when the cell is left.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!this.grid.IsCurrentCellDirty)
                return;
            this.grid.CommitEdit(DataGridViewDataErrorContexts.CurrentCellChange);
        }

        /// <summary>
        /// Rebuilds one row's match image. It returns with the cell empty when the control is
        /// disposed or when the source, column or structure is missing. Otherwise it runs a quick
        /// synchronous statistic and stores its result image.
        /// </summary>
        private void CalcMatch(int row)
        {
            if (this.m_bDisposed)
                return;
            DataGridViewRow dataGridViewRow = this.grid?.Rows[row];
            if (dataGridViewRow == null)
                return;
            System.Drawing.Image previousImage = dataGridViewRow.Cells[this.Match.Index].Value as System.Drawing.Image;
            dataGridViewRow.Cells[this.Match.Index].Value = (object)null;
            // The old image is taken out of the cell before it is disposed, so the grid never
            // paints a disposed image.
            previousImage?.Dispose();
            IDataSource dataSource = dataGridViewRow.Cells[this.Table.Index].Value.ToDataSource();
            if (dataSource == null)
                return;
            BriveVik.Data.Common.Column column = dataGridViewRow.Cells[this.Column.Index].Value as BriveVik.Data.Common.Column;
            // The column must still exist by name in the row's current data source; a column from
            // an earlier table fails this check.
            if (column == null || !dataSource.Columns.Contains(column.Name))
                return;
            IGeographicStructure geographicStructure = this.PresetLayer;
            // The PresetLayer setter hides the Layer column, so a hidden column means the preset
            // is used and the cell is ignored.
            if (this.Layer.Visible)
                geographicStructure = dataGridViewRow.Cells[this.Layer.Index].Value as IGeographicStructure;
            if (geographicStructure == null)
                return;
            MatchStatistik matchStatistik = new MatchStatistik();
            matchStatistik.SourceTable = (object)dataSource;
            matchStatistik.SourceKeyColumnName = column.Name;
            matchStatistik.TargetTable = (object)geographicStructure;
            BriveVik.Data.Matching.MatchStatistik matchStatistic = matchStatistik;
            // The calculation runs on the calling thread as a quick, non-visual test, because its
            // image is needed right away.
            matchStatistic.ThreadedCalculation = false;
            matchStatistic.QuickTest = true;
            matchStatistic.VisualMode = false;
            matchStatistic.CalcMatch();
            // The result image is 12 pixels wide and 22 high, to fit the narrow Match column.
            System.Drawing.Image resultImage = matchStatistic.GetResultImage(new System.Drawing.Size(12, 22));
            dataGridViewRow.Cells[this.Match.Index].Value = (object)resultImage;
        }

        /// <summary>
        /// Opens the match statistics dialog modally for the current row. Unlike FromDataGridRow, a
        /// preset here replaces the Layer cell's value. If the source, column or structure is
        /// missing, it returns without showing anything.
        /// </summary>
        public void ShowZuordnungsstatistik(IWin32Window owner)
        {
            using MatchViewDialog matchViewDialog = new MatchViewDialog();
            if (this.grid.CurrentRow == null)
                return;
            int index = this.grid.CurrentRow.Index;
            if (index < 0)
                return;
            IDataSource dataSource = this.grid.Rows[index].Cells[this.Table.Index].Value.ToDataSource();
            BriveVik.Data.Common.Column column = this.grid.Rows[index].Cells[this.Column.Index].Value as BriveVik.Data.Common.Column;
            IGeographicStructure geographicStructure = this.grid.Rows[index].Cells[this.Layer.Index].Value as IGeographicStructure;
            if (this.PresetLayer != null)
                geographicStructure = this.PresetLayer;
            if (dataSource == null || column == null || geographicStructure == null)
                return;
            matchViewDialog.ColumnName = column.Name;
            matchViewDialog.Struktur = geographicStructure;
            matchViewDialog.Table = dataSource;
            matchViewDialog.ShowDialog(owner);
        }

        /// <summary>
        /// The setter does not raise CanShowZuordnungsstatistikChanged, and the next current-cell
        /// change overwrites the value.
        /// </summary>
        public bool CanShowZuordnungsstatistik
        {
            get => this.m_bCanShowZuordnungsstatistik;
            set => this.m_bCanShowZuordnungsstatistik = value;
        }

        /// <summary>
        /// Raised from a finally block on every run of grid_CurrentCellChanged, including the early
        /// returns that leave the flag false.
        /// </summary>
        public event EventHandler CanShowZuordnungsstatistikChanged;

        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Reset first, so every early return reports false.
                this.m_bCanShowZuordnungsstatistik = false;
                if (this.grid.CurrentRow == null)
                    return;
                int index = this.grid.CurrentRow.Index;
                if (index < 0)
                    return;
                // This is true only when the row has a table, a column and an IGeographicStructure
                // layer. Like ShowZuordnungsstatistik, a preset layer takes precedence over the
                // row's cell.
                this.m_bCanShowZuordnungsstatistik = !((this.PresetLayer ?? this.grid.Rows[index].Cells[this.Layer.Index].Value) is IGeographicStructure) || this.grid.Rows[index].Cells[this.Table.Index].Value == null || this.grid.Rows[index].Cells[this.Column.Index].Value == null ? false : true;
            }
            finally
            {
                EventHandler zuordnungsstatistikChanged = this.CanShowZuordnungsstatistikChanged;
                if (zuordnungsstatistikChanged != null)
                    zuordnungsstatistikChanged((object)this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only for complete rows, just before the row is removed.
        /// </summary>
        public event ItemRemovedEventHandler ItemRemoved;

        /// <summary>
        /// A click on Match opens the statistics dialog; if no row is current yet, the clicked cell
        /// is made current first. A click on Remove removes the current row, but header clicks and
        /// the new-row placeholder are ignored.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == this.Match.Index && e.RowIndex >= 0)
            {
                if (this.grid.CurrentRow == null)
                    this.grid.CurrentCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                this.ShowZuordnungsstatistik((IWin32Window)this);
            }
            else
            {
                if (e.ColumnIndex != this.Remove.Index || e.RowIndex < 0 || this.grid.CurrentRow == null || this.grid.Rows[this.grid.CurrentRow.Index].IsNewRow)
                    return;
                if (this.ItemRemoved != null)
                {
                    StructuralKopplungDefinition definitionFromDataGrid = this.FromDataGridRow(this.grid.CurrentRow);
                    if (definitionFromDataGrid != null)
                        this.ItemRemoved((object)this, new ItemRemovedEventArgs(definitionFromDataGrid));
                }
                // Removal fires RowsRemoved, which updates the preferred size; SettingsChanged is
                // not raised here.
                this.grid.Rows.Remove(this.grid.CurrentRow);
            }
        }

        /// <summary>
        /// Batches the grid's column and layout setup until EndInit.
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
        /// The preferred height follows the row count, so hosts are told to measure again.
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
        /// Builds the five columns. Their fill weights are 30, 30, 30, 5 and 5, so the three
        /// selector columns take about 30 percent of the width each, and Match and Remove about 5
        /// percent each. Deleting rows by keyboard is disabled, so rows are removed through the
        /// Remove button. Only one full row is selected at a time. The context menu hides cut and
        /// paste, and Remove shows an "x".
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
            // grid
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { this.Table, this.Column, this.Layer, this.Match, this.Remove });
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
            // Table
            this.Table.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Table.DefaultCellStyle = tableCellStyle;
            this.Table.FillWeight = 30f;
            resources.ApplyResources(this.Table, "Table");
            this.Table.Name = "Table";
            this.Table.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Table_DataSourceRequested);
            this.Table.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Table_UITypeDescriptorRequested);
            // Column
            this.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column.DefaultCellStyle = columnCellStyle;
            this.Column.FillWeight = 30f;
            resources.ApplyResources(this.Column, "Column");
            this.Column.Name = "Column";
            this.Column.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Column_DataSourceRequested);
            this.Column.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Column_UITypeDescriptorRequested);
            // Layer
            this.Layer.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Layer.DefaultCellStyle = layerCellStyle;
            this.Layer.FillWeight = 30f;
            resources.ApplyResources(this.Layer, "Layer");
            this.Layer.Name = "Layer";
            this.Layer.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(this.Layer_DataSourceRequested);
            this.Layer.UITypeDescriptorRequested += new UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.Layer_UITypeDescriptorRequested);
            // Match
            this.Match.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            matchCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            matchCellStyle.NullValue = null;
            this.Match.DefaultCellStyle = matchCellStyle;
            this.Match.FillWeight = 5f;
            resources.ApplyResources(this.Match, "Match");
            this.Match.Name = "Match";
            this.Match.ReadOnly = true;
            this.Match.Resizable = DataGridViewTriState.False;
            // Remove
            this.Remove.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            removeCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            removeCellStyle.NullValue = "x";
            this.Remove.DefaultCellStyle = removeCellStyle;
            this.Remove.FillWeight = 5f;
            resources.ApplyResources(this.Remove, "Remove");
            this.Remove.Name = "Remove";
            this.Remove.ReadOnly = true;
            this.Remove.Resizable = DataGridViewTriState.False;
            this.Remove.Text = "x";
            this.Remove.UseColumnTextForButtonValue = true;
            // dataGridViewContextMenu1
            this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
            this.dataGridViewContextMenu1.ShowCutPaste = false;
            resources.ApplyResources(this.dataGridViewContextMenu1, "dataGridViewContextMenu1");
            // KopplungList
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "KopplungList";
            ((ISupportInitialize)this.grid).EndInit();
            this.ResumeLayout(false);
        }
    }
}
