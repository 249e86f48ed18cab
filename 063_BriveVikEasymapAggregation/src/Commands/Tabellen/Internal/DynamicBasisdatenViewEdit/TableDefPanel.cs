/*
 * Shows the Sachdaten entries of a BasisdatenViewFactoryProperties object as grid rows (table, key
 * column, Bezug structure and a match image) and writes grid edits back into that object.
 * SyncToGrid rebuilds every row from m_properties, and when calculated columns exist or are forced
 * it appends one row tagged TagBerechnung. User edits go through dataGridView1_CellValueChanged,
 * which picks a key column, recomputes the match image and calls SyncFromGrid to rebuild the
 * Sachdaten list from the row tags. The counter m_nCellValueChanging is raised around programmatic
 * grid changes so that the sync handlers skip them. Hovering the match column opens a delayed
 * statistics tooltip, and double-clicking it opens a match dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Matching;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;
using BriveVik.Services;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Data.List;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
{
    /// <summary>
    ///  A panel of the BasisdatenViewEdit manual page, showing a table of input tables and the associated geostructure.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class TableDefPanel : UserControl
    {
        /// <summary>
        /// The edited object. AddNew, RemoveSelection and SyncFromGrid change its Sachdaten and
        /// BerechneteSpalten lists in place and use it without a null check, so Properties must be
        /// set before they run. While it is null, SyncToGrid leaves the grid empty.
        /// </summary>
        private BasisdatenViewFactoryProperties m_properties;

        /// <summary>
        /// When true, SyncToGrid adds the calculations row even if BerechneteSpalten is empty.
        /// SyncToGrid also sets it whenever it adds that row, so it stays on until RemoveSelection
        /// finds no calculated columns or the property is set to false.
        /// </summary>
        private bool m_bForceShowBerechneteSpalten = false;

        /// <summary>
        /// Tag, used for calculating columns.
        /// </summary>
        public const string TagBerechnung = "_$xxBerechnungen";

        /// <summary>
        /// A counter rather than a flag, so nested guards work. Each programmatic grid change
        /// increments it and decrements it afterwards. While it is above zero, CellValueChanged,
        /// RowsRemoved and CurrentCellChanged return early without syncing or reporting.
        /// </summary>
        int m_nCellValueChanging = 0;

        /// <summary>
        /// Ctor
        /// </summary>
        public TableDefPanel()
        {
            // InitializeComponent adds the columns and wires the grid handlers, and the raised
            // counter keeps events fired during setup from running the sync logic.
            m_nCellValueChanging ++;
            InitializeComponent();
            m_nCellValueChanging --;

            DataGridViewExtensions2.DefaultDataError( dataGridView1 );
            // CalcMatch derives the match image size from this scaled row height.
            dataGridView1.RowTemplate.Height = 24.Scale(this.GetAutoScaleFactor());
        }

        /// <summary>
        /// The current <c>EMDocument</c>
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// The properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BasisdatenViewFactoryProperties Properties
        {
            get
            {
                return m_properties;
            }
            set
            {
                // SyncToGrid adds rows through Rows.Add, and the RowsAdded handler is not guarded,
                // so assigning a non-empty object also raises PropertyChanged.
                m_properties = value;
                SyncToGrid();
                dataGridView1_CurrentCellChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Notifies about changing properties ( = geostructures and sachdatentables)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Always reports the name "Properties", whichever part changed; it is raised after AddNew,
        /// RemoveSelection, cell edits, row removals and every row add.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            if ( PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs("Properties"));
        }

        /// <summary>
        /// Adds a new entry to the table def
        /// </summary>
        /// <param name="sd">sachdaten properties to add</param>
        public void AddNew(BasisdatenViewFactoryProperties.SachdatenProperties sd)
        {
            // A null entry is ignored and raises no notification.
            if ( sd == null)
            {
                return;
            }

            // The entry is added to the model and the grid is rebuilt from it, so a row appears
            // only if SyncToGrid can resolve the entry's table and Bezug.
            m_properties.Sachdaten.Add(sd);
            SyncToGrid();

            // make the new row the only selected row
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!object.Equals(row.Tag, sd))
                {
                    continue;
                }

                row.Selected = true;
                dataGridView1.FirstDisplayedScrollingRowIndex = row.Index;
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Remove current selection
        /// </summary>
        public void RemoveSelection()
        {
            // Indices are remembered so that, after the rebuild, the rows now at those positions
            // are selected. Those are the entries that followed the removed ones; for example,
            // removing row 1 of 3 selects the former row 2, now at index 1.
            List<int> selectedRows = new List<int>();
            foreach (DataGridViewRow row in dataGridView1.SelectedRows)
            {
                var tag = row.Tag as BasisdatenViewFactoryProperties.SachdatenProperties;
                if (tag != null)
                {
                    // Removed from the model only; the grid row disappears when SyncToGrid
                    // rebuilds below.
                    m_properties.Sachdaten.Remove(tag);

                    // remember this row for selecting next item in the list
                    selectedRows.Add( row.Index);
                }
                // Removing the calculations row discards all calculated columns at once.
                if (object.Equals(row.Tag, TagBerechnung))
                {
                    m_properties.BerechneteSpalten.Clear();
                }
            }

            // Once no calculated columns remain, the forced row is not shown again; while any
            // remain, the row appears regardless of this flag.
            if ( m_properties.BerechneteSpalten.Count == 0)
            {
                m_bForceShowBerechneteSpalten = false;
            }

            SyncToGrid();

            // select the rows again
            foreach( int rowIndex in selectedRows)
            {
                // Indices past the shortened grid are skipped; for example, removing the last of 3
                // rows with no calculations row leaves index 2 out of range, so nothing is
                // selected.
                if ( rowIndex < dataGridView1.Rows.Count)
                {
                    dataGridView1.Rows[ rowIndex].Selected = true;
                }
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// forces the option "_$xxBerechnungen" to appear in the grid, independent of
        /// m_properties.BerechneteSpalten.Count
        /// </summary>
        public bool ForceShowBerechneteSpalten
        {
            get
            { 
                return m_bForceShowBerechneteSpalten; 
            }

            set
            {
                // An unchanged value returns early, so there is no rebuild and no selection
                // change.
                if (m_bForceShowBerechneteSpalten == value)
                {
                    return;
                }

                m_bForceShowBerechneteSpalten = value;

                // The rebuild adds or drops the calculations row according to the new value and
                // BerechneteSpalten.Count.
                SyncToGrid();

                // select the calculations row, if we enabled forceshow
                if (value)
                {
                    // Making the calculations row current and calling the handler directly reports
                    // it to SelectionChanged listeners with IsBerechneteSpalteDummy set to true.
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        if( object.Equals(row.Tag, TagBerechnung))
                        {
                            row.Selected = true;
                            dataGridView1.CurrentCell = row.Cells[0];
                            dataGridView1_CurrentCellChanged(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// selects the '_$xxBerechnung' rows
        /// </summary>
        public void SelectBerechneteSpalten()
        {
            // Only the row highlight changes; the current cell stays, so this control's
            // SelectionChanged event is not raised.
            dataGridView1.ClearSelection();

            // select only the berechne rows
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (object.Equals(row.Tag, TagBerechnung))
                {
                    row.Selected = true;
                }
            }
        }

        /// <summary>
        /// The getter yields lazily from SelectedRows, so callers must copy it before clearing
        /// rows, as SyncToGrid does with ToArray. The setter only adds to the selection and skips
        /// indices at or beyond RowCount.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private IEnumerable<int> SelectedIndices
        {
            get
            {
                foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                {
                    yield return row.Index;
                }
            }
            set
            {
                foreach (var v in value)
                {
                    if (v < dataGridView1.RowCount)
                    {
                        dataGridView1.Rows[v].Selected = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves the content from <c>m_properties</c> to the grid
        /// </summary>
        private void SyncToGrid()
        {
            // Copied to an array before Rows.Clear, because the lazy enumerator would otherwise
            // read the emptied grid.
            int [] oldSelection = SelectedIndices.ToArray();

            // clear the entries in the table
            m_nCellValueChanging++;
            try
            {
                // Guarded so that RowsRemoved does not sync the emptied grid back, which would
                // clear m_properties.Sachdaten.
                dataGridView1.Rows.Clear();
            }
            finally
            {
                m_nCellValueChanging--;
            }

            // if no data, return
            if (m_properties == null)
            {
                return;
            }

            // refill the grid with the information from
            m_nCellValueChanging++;
            // The counter stays raised for the whole refill, so value changes from Rows.Add and
            // CalcMatch are not synced back half-built. An entry is skipped if its table is
            // missing or deleted, has no typed DataSourceBase, has a null or deleted Bezug, or has
            // a Bezug that IsBezugValid rejects for the created-for structure. A skipped entry
            // stays in the model until the next SyncFromGrid, which rebuilds the list from the
            // rows and so drops it.
            foreach (BasisdatenViewFactoryProperties.SachdatenProperties prop in m_properties.Sachdaten)
            {
                ILTComponent table = prop.GetSachdatenTable(Document);

                if (table.IsNullOrDeleted())
                {
                    continue;
                }

                DataSourceBase typedtable = ListHelper.GetTypedList(table) as DataSourceBase;
                if (typedtable == null)
                {
                    continue;
                }

                IGeographicStructure bezug = prop.GetSachdatenBezug(Document);

                if (bezug == null)
                {
                    continue;
                }

                if ( bezug is ILTComponent component && component.Deleted)
                {
                    continue;
                }

                if (!DynamicBasisdatenViewUpdater.IsBezugValid(m_properties.GetCreatedForStructure(Document) as IGeographicStructure, bezug))
                {
                    continue;
                }

                // Cell values must follow the column order Tabelle, Spalte, Bezug; the key column
                // is looked up by its stored name in the typed table, and CalcMatch fills the
                // fourth cell.
                int row = dataGridView1.Rows.Add(new object[] 
			    {   
                    prop.GetSachdatenTable(Document),
                    typedtable.Columns[prop.SachdatenAggKeyColumn],
                    bezug,                  
			    });

                // The Tag links the row to its entry; SyncFromGrid, CurrentSelection, the tooltip
                // and the double-click handler all read the entry back from here.
                dataGridView1.Rows[row].Tag = prop;
                CalcMatch(row);
            }

            // The calculations row is added after all Sachdaten rows, so it is always last.
            if (m_properties.BerechneteSpalten.Count > 0 || ForceShowBerechneteSpalten )
            {
                DataSource ds = new DataSource();
                ds.Caption = locTextBerechnungen.Value;
                // TagBerechnungRow paints its text from a static field, so the localized caption
                // is stored before the row is created.
                TagBerechnungRow.SetText(locTextBerechnungen.Value);

                // The row is read-only and tagged with the TagBerechnung string instead of an
                // entry, so any code that casts the Tag to SachdatenProperties gets null for it.
                TagBerechnungRow row = new TagBerechnungRow();
                row.ReadOnly = true;
                dataGridView1.Rows.Add(row);
                row.Tag = TagBerechnung;
                m_bForceShowBerechneteSpalten = true;
            }

            m_nCellValueChanging--;


            // Reset so that the handler call below is not skipped by its same-row check and
            // listeners hear about the rebuilt grid even when the current row index is unchanged.
            m_nlastCurrentRowIndex = -1;
            this.SelectedIndices = oldSelection;
            dataGridView1_CurrentCellChanged(this, EventArgs.Empty);

        }

        /// <summary>
        /// synchronizes the content in the grid back to <c>m_properties</c>
        /// </summary>
        private void SyncFromGrid()
        {
            // Rebuilds the list in grid row order, so the model's order follows the grid and
            // entries without a row are dropped. The Tag objects are reused, so the names written
            // below update the same instances.
            m_properties.Sachdaten.Clear();
            bool bBerechneteSpaltenRow = false;

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // special sync row
                if ( object.Equals(row.Tag, TagBerechnung))
                {
                    bBerechneteSpaltenRow = true;
                }
                else
                {
                    BasisdatenViewFactoryProperties.SachdatenProperties tag = row.Tag as BasisdatenViewFactoryProperties.SachdatenProperties;
                    if (tag != null)
                    {
                        // Only names are stored. The table, key column and Bezug are each written
                        // back as their Name, or as null when the cell holds no object of the
                        // expected type.
                        var table = row.Cells[ColumnTabelle.Index].Value as ILTComponent;
                        tag.SachdatenTableName = table != null ? table.Name : null;

                        var column = row.Cells[ColumnSpalte.Index].Value as BriveVik.Data.Common.Column;
                        tag.SachdatenAggKeyColumn = column != null ? column.Name : null;

                        var bezug = row.Cells[ColumnBezug.Index].Value as ILTComponent;
                        tag.SachdatenBezugName = bezug != null ? bezug.Name : null;

                        m_properties.Sachdaten.Add(tag);
                    }
                }
            }

            // Without a calculations row in the grid, the calculated columns are discarded, so
            // that row must be present for BerechneteSpalten to survive a sync.
            if( bBerechneteSpaltenRow == false)
            {
                m_properties.BerechneteSpalten.Clear();
            }

        }

        /// <summary>
        /// all available tables
        /// </summary>
        public IEnumerable<ILTComponent> AvailableTables { get; set; }

        /// <summary>
        /// all available structures
        /// </summary>
        public IEnumerable<ILTComponent> AvailableStructures { get; set; }

        #region ColumnBezug
        /// <summary>
        /// The Bezug dropdown lists AvailableStructures exactly as the owner set it; nothing is
        /// filtered by the row's table here.
        /// </summary>
        private void ColumnBezug_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            e.DataSource = AvailableStructures;
        }

        private void ColumnBezug_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
        }

        #endregion    

        #region ColumnSpalte
        /// <summary>
        /// Offers the visible columns of the table chosen in the same row, in GetOrdered order; if
        /// that cell holds no typed table, the data source is left unset.
        /// </summary>
        private void ColumnSpalte_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            DataSourceBase table = ListHelper.GetTypedList(dataGridView1.Rows[e.RowIndex].Cells[ColumnTabelle.Index].Value) as DataSourceBase;
            if (table != null)
            {
                e.DataSource = table.VisibleColumns().GetOrdered();
            }
        }

        private void ColumnSpalte_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            
        }
        #endregion

        #region ColumnTabelle
        /// <summary>
        /// The table dropdown lists AvailableTables exactly as the owner set it.
        /// </summary>
        private void ColumnTabelle_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            e.DataSource = AvailableTables;
        }

        /// <summary>
        /// Only the table column supplies a descriptor; the Spalte and Bezug descriptor handlers
        /// leave it unset.
        /// </summary>
        private void ColumnTabelle_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
        {
            e.Descriptor = TableUIDescriptor.Default;
        }
        #endregion


        /// <summary>
        /// Commits the edit at once, so that value changes are applied immediately
        /// </summary>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Without this commit, a dropdown choice would raise CellValueChanged only when the
            // cell loses focus, not as soon as it is picked.
            dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Computes a quick match statistic between the row's table key column and its Bezug
        /// structure, and stores the result image in the match cell. A row missing any of the three
        /// values keeps its previous image.
        /// </summary>
        private void CalcMatch(int row)
        {
            DataSourceBase source = ListHelper.GetTypedList(dataGridView1.Rows[row].Cells[ColumnTabelle.Index].Value) as DataSourceBase;
            IGeographicStructure target = dataGridView1.Rows[row].Cells[ColumnBezug.Index].Value as IGeographicStructure;
            Column column = dataGridView1.Rows[row].Cells[ColumnSpalte.Index].Value as Column;
            if (source == null || target == null || column == null)
            {
                return;
            }
            if (!source.Columns.Contains(column.Name))
            {
                // obviously, we tried to swap the column index, although the column is from the prior data table
                // wait for the next sync.
                return;
            }

            MatchStatistik statistik = new MatchStatistik();

            statistik.SourceTable = source;
            statistik.SourceKeyColumnName = column.Name;
            statistik.TargetTable = target;

            // The calculation runs synchronously on the calling thread; SyncToGrid calls this for
            // every row, so rebuild time grows with the number of entries.
            statistik.ThreadedCalculation = false;
            statistik.QuickTest = true;
            statistik.VisualMode = false;
            // Without a Document, the calculator is null.
            statistik.MatchCalculator = (IMatchCalculator)Document?.MatchCalculator;

            statistik.CalcMatch();

            // The image height is the row height minus the vertical cell padding, and its width is
            // half that: at the unscaled height of 24 with the padding of 2, 24 - 4 = 20 gives a
            // 10 by 20 image.
            int imgSize = dataGridView1.Rows[row].Height - dataGridView1.DefaultCellStyle.Padding.Vertical;
            Image img = statistik.GetResultImage( new Size(imgSize / 2, imgSize));

            // Guarded so that storing the image does not re-enter CellValueChanged and
            // recalculate.
            m_nCellValueChanging++;
            dataGridView1.Rows[row].Cells[ColumnMatch.Index].Value = img;
            m_nCellValueChanging--;
        }

        /// <summary>
        /// Handles edits outside a rebuild. A new table or Bezug picks a new key column, a new
        /// table also regenerates column properties, and every edit recalculates the match and
        /// syncs the whole grid back.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if( m_nCellValueChanging > 0)
            {
                return;
            }
            
            if( (e.ColumnIndex == ColumnTabelle.Index || e.ColumnIndex == ColumnBezug.Index))
            {
                DataGridViewCell cell = dataGridView1.Rows[e.RowIndex].Cells[ColumnTabelle.Index];

                DataSourceBase source = ListHelper.GetTypedList(cell.Value) as DataSourceBase;
                IGeographicStructure target = dataGridView1.Rows[e.RowIndex].Cells[ColumnBezug.Index].Value as IGeographicStructure;

                // With both a table and a Bezug set, the visible column that best matches the
                // structure is chosen; otherwise the first visible convertible column is taken.
                Column col = source != null && target != null ?
                    source.VisibleColumns().GetBestMatchingColumn(target) :
                    source.VisibleConvertibleColumns().First();                     // crashes if there is a table without convertible columns. We don't care.

                // This assignment is not guarded, so it raises CellValueChanged for the Spalte
                // column. That nested call skips this branch and runs CalcMatch, SyncFromGrid and
                // RaisePropertiesChanged once before the outer call runs them again.
                dataGridView1.Rows[e.RowIndex].Cells[ColumnSpalte.Index].Value = col;

                // Only a table change regenerates the column properties; a Bezug change keeps
                // them. The Tag cast relies on the edited row being a Sachdaten row, since the
                // calculations row is read-only.
                if (e.ColumnIndex == ColumnTabelle.Index)
                {
                    // Table changed: Call AutoGenerateColumnProperties
                    ((BasisdatenViewFactoryProperties.SachdatenProperties)dataGridView1.Rows[e.RowIndex].Tag).AutoGenerateColumnProperties( Document, BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.All);
                    RaiseCurrentColumnDefsChanged();
                }
            }

            CalcMatch(e.RowIndex);
            SyncFromGrid();
            RaisePropertiesChanged();
        }

        /// <summary>
        /// properties of current selection
        /// </summary>
        private IEnumerable<BasisdatenViewFactoryProperties.SachdatenProperties> CurrentSelection
        {
            // As an iterator, this body runs only when a consumer enumerates it, not when the
            // event args are created; each enumeration first writes the grid back through
            // SyncFromGrid. It yields at most one entry: the current row's.
            get
            {
                SyncFromGrid();
                if ( dataGridView1.CurrentRow == null)
                {
                    yield break;
                }
                var tag = dataGridView1.CurrentRow.Tag as BasisdatenViewFactoryProperties.SachdatenProperties;
                if (tag == null)
                {
                    yield break;
                }
                yield return tag;
            }
        }

        /// <summary>
        /// Lastmatching index to optimize get <c>SelectionChanged</c> envent.
        /// </summary>
        private int m_nlastCurrentRowIndex = -1;

        /// <summary>
        /// On selection changed.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Synchronizes back to <c>m_properties</c>
        /// </summary>
        private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Reset before the guard, so even the Rows.Clear of a rebuild makes the next
            // current-cell change report again.
            m_nlastCurrentRowIndex = -1;

            if( m_nCellValueChanging > 0)
            {
                return;
            }

            // A removal outside a rebuild is written back by rebuilding the model from the
            // remaining rows; then the row that moved into the removed position is selected.
            this.SyncFromGrid();

            dataGridView1_CurrentCellChanged(this, EventArgs.Empty);

            if ( e.RowIndex < dataGridView1.Rows.Count)
            {
                dataGridView1.Rows[e.RowIndex].Selected = true;
            }

            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Notifies about changed properties
        /// </summary>
        private void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Not guarded by the counter, so every Rows.Add in SyncToGrid also raises
            // PropertyChanged.
            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Reports the current row to SelectionChanged listeners at most once per row index.
        /// Nothing is computed while no listener is attached or while the counter is raised.
        /// </summary>
        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            // don´t sync while we initialize the grid view.
            if (SelectionChanged == null || m_nCellValueChanging > 0)
            {
                return;
            }

            if (dataGridView1.CurrentRow != null && dataGridView1.CurrentRow.Index == m_nlastCurrentRowIndex)
            {
                return;
            }

            m_nlastCurrentRowIndex = dataGridView1.CurrentRow == null ? -1 : dataGridView1.CurrentRow.Index;

            // The calculations row is recognized by its Tag string; for it, CurrentSelection
            // yields nothing, so listeners get an empty selection with the dummy flag set.
            bool bBerechne = (dataGridView1.CurrentRow != null && object.Equals( dataGridView1.CurrentRow.Tag, TagBerechnung));

            SelectionChangedEventArgs args = new SelectionChangedEventArgs(CurrentSelection, bBerechne);

            // redraw the last row of the grid to show/hide the selection while the focus 
            // is in the other listview
            bool bForceSelectionShowing = dataGridView1.RowCount > 0 && object.Equals(dataGridView1.Rows[dataGridView1.RowCount - 1].Tag, TagBerechnung);

            // TagBerechnungRow paints itself highlighted whenever it holds the current cell, so it
            // needs a repaint to gain or drop that highlight when the current row changes.
            if (bForceSelectionShowing)
            {
                dataGridView1.InvalidateRow(dataGridView1.RowCount - 1);
            }

            SelectionChanged(this, args);
        }

        /// <summary>
        /// Raised when current selection changed. Is never raised while this control is initializing itself.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Selection is the lazy CurrentSelection, so each time a listener enumerates it, the grid
        /// is synced back and the current row is read at that moment, not at event time.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Ctor
            /// </summary>
            public SelectionChangedEventArgs(IEnumerable<BasisdatenViewFactoryProperties.SachdatenProperties> selection, bool isBerechnung)
            {
                Selection = selection;
                IsBerechneteSpalteDummy = isBerechnung;
            }
            /// <summary>
            /// The selection of table def view
            /// </summary>
            public IEnumerable<BasisdatenViewFactoryProperties.SachdatenProperties> Selection { get; private set; }

            /// <summary>
            /// True, if the table def view contains no valid selection but the dummy entry ("_$xxBerechnungen" )
            /// </summary>
            public bool IsBerechneteSpalteDummy { get; private set; }
        }

        /// <summary>
        /// Raised when the list of columns of the datasource associated this table def changes. As a result, the current 
        /// column def in the column def panel is no longer valid.
        /// </summary>
        public event EventHandler CurrentColumnDefsChanged;

        /// <summary>
        /// Raised only after a table change in the grid, once the entry's column properties have
        /// been regenerated.
        /// </summary>
        private void RaiseCurrentColumnDefsChanged()
        {
            if( CurrentColumnDefsChanged == null)
            {
                return;
            }
            CurrentColumnDefsChanged(this, EventArgs.Empty);
        }


        #region Match Report
        private void dataGridView1_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            CloseMatchTooltip();
        }

        /// <summary>
        /// Ignores moves with a button held and repeated reports at the same position. Any real
        /// move closes an open tooltip and, over the match column, restarts the one-second timer
        /// for that row.
        /// </summary>
        private void dataGridView1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.None)
            {
                return;
            }
            if (e.X == m_ptMouseLast.X && e.Y == m_ptMouseLast.Y)
            {
                return;
            }
            m_ptMouseLast.X = e.X;
            m_ptMouseLast.Y = e.Y;

            CloseMatchTooltip();

            if (e.ColumnIndex == this.ColumnMatch.Index)
            {
                // Over the header cell this stores -1, which the tick handler rejects.
                m_nShowMatchForRow = e.RowIndex;
                tooltipTimer.Enabled = true;
                tooltipTimer.Start();
            }
        }

        /// <summary>
        /// Called on every move and every cell leave, so at most one tooltip is open and a pending
        /// timer is cancelled.
        /// </summary>
        private void CloseMatchTooltip()
        {
            tooltipTimer.Enabled = false;

            if (m_openMatchTooltip != null)
            {
                m_openMatchTooltip.Hide();
                m_openMatchTooltip.Dispose();
                m_openMatchTooltip = null;
            }
        }

        private int m_nShowMatchForRow = -1;
        private Point m_ptMouseLast = new Point(0, 0);

        /// <summary>
        /// match tooltip
        /// </summary>
        private class MatchTooltip : Form
        {
            /// <summary>
            /// Builds a MiniMatchStatistik in visual mode from the entry's stored table, key column
            /// and Bezug, and sizes the borderless form to it; QuickTest is off here, unlike the
            /// grid image.
            /// </summary>
            public MatchTooltip(BasisdatenViewFactoryProperties.SachdatenProperties sd, EMDocument doc)
            {
                MiniMatchStatistik statistik = new MiniMatchStatistik();
                statistik.SourceTable = sd.GetSachdatenTable( doc);
                statistik.SourceKeyColumnName = sd.SachdatenAggKeyColumn;
                statistik.TargetTable = sd.GetSachdatenBezug( doc);
                statistik.QuickTest = false;

                statistik.Dock = DockStyle.Fill;
                statistik.Margin = new Padding(0);
                statistik.BorderStyle = BorderStyle.FixedSingle;
                statistik.BackColor = new ToolTip().BackColor;
                statistik.VisualMode = true;

                Size = statistik.Size;
                Controls.Add(statistik);

                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                FormBorderStyle = FormBorderStyle.None;
            }

            /// <summary>
            /// Lets Show display the tooltip without taking focus, so mouse and keyboard input stay
            /// with the grid.
            /// </summary>
            protected override bool ShowWithoutActivation => true;
        }

        /// <summary>
        /// Open match tooltip
        /// </summary>
        private Form m_openMatchTooltip = null;

        private void tooltipTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer stops on its first tick, and only the next qualifying mouse move
            // starts it again.
            tooltipTimer.Stop();
            tooltipTimer.Enabled = false;

            // The Sachdaten entry is taken from the Tag of the hovered grid row. The calculations
            // row (always last, after all Sachdaten rows) carries no such entry and so opens no
            // tooltip.
            if (m_nShowMatchForRow < 0 || m_nShowMatchForRow >= dataGridView1.Rows.Count)
            {
                return;
            }

            BasisdatenViewFactoryProperties.SachdatenProperties sd = dataGridView1.Rows[m_nShowMatchForRow].Tag as BasisdatenViewFactoryProperties.SachdatenProperties;
            if (sd == null)
            {
                return;
            }
            // The tooltip opens 3 pixels right of and below the cursor as a window owned by this
            // panel, and the next mouse move or cell leave closes it.
            m_openMatchTooltip = new MatchTooltip(sd, Document);

            Point pt = Control.MousePosition;
            pt.Offset(3, 3);
            m_openMatchTooltip.Location = pt;
            m_openMatchTooltip.Show(this);

        }

        /// <summary>
        /// A double-click on the match cell opens a modal MatchViewDialog over all areas for the
        /// entry's Bezug, table and key column; clicks on other columns or on the header do
        /// nothing.
        /// </summary>
        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex != ColumnMatch.Index)
            {
                return;
            }

            // As with the tooltip, the Sachdaten entry is taken from the Tag of the grid row; the
            // calculations row carries no such entry.
            if (e.RowIndex < 0)
            {
                return;
            }

            BasisdatenViewFactoryProperties.SachdatenProperties sd = dataGridView1.Rows[e.RowIndex].Tag as BasisdatenViewFactoryProperties.SachdatenProperties;
            if (sd == null)
            {
                return;
            }
            IGeographicStructure structure = sd.GetSachdatenBezug( Document);
            if (structure == null)
            {
                return;
            }

            // The entry's stored names are resolved through Document again rather than read from
            // the cells, so the dialog reflects the state last written by SyncFromGrid.
            IDataSource table = ListHelper.GetTypedList( sd.GetSachdatenTable( Document)) as IDataSource;
            if ( table == null)
            {
                return;
            }

            using MatchViewDialog dlg = new MatchViewDialog();
            dlg.Struktur = structure;
            dlg.Table = table;
            dlg.ColumnName = sd.SachdatenAggKeyColumn;
            dlg.VisibleAreasOnly = false;
            dlg.ShowDialog(this);
        }

        #endregion

        #region TagBerechnungRow
        /// <summary>
        /// Grid row representing the calculated columns entry.
        /// </summary>
        private class TagBerechnungRow : DataGridViewRow
        {
            /// <summary>
            /// The image and text are static and shared by every instance; SetText must run before
            /// painting, which SyncToGrid does before it adds the row.
            /// </summary>
            private static BriveVik.Drawing.IImage s_imgBerechnung = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Berechnung", BriveVik.Common.Resources.Berechnung, new BriveVik.Drawing.Size(16, 16));
            private static string s_text = string.Empty;

            public TagBerechnungRow()
            {
            }

            /// <summary>
            /// Sets the text shown in the row.
            /// </summary>
            public static void SetText(string value)
            {
                s_text = value;
            }

            /// <summary>
            /// Paints the whole row as one strip, ignoring the columns, and counts it as selected
            /// when it is selected or holds the current cell. The icon sits 6 pixels in from the
            /// left edge after the row header, and the text starts 10 pixels plus the icon width
            /// in, for example left + 26 with the 16-pixel icon.
            /// </summary>
            protected override void PaintCells(Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle rowBounds, int rowIndex, DataGridViewElementStates rowState, bool isFirstDisplayedRow, bool isLastVisibleRow, DataGridViewPaintParts paintParts)
            {
                bool bSelected = (rowState & DataGridViewElementStates.Selected) != 0;
                bSelected |= DataGridView.CurrentCell != null && DataGridView.CurrentCell.RowIndex == Index;

                BriveVik.Drawing.IGraphics g = graphics.FromGDI();
                BriveVik.Drawing.IGraphicsStateEx state = BriveVik.Drawing.GraphicsStateHelper.SaveClip(g);
                // Clipping is limited to the row bounds while painting, and the saved clip is
                // restored through the wrapper at the end.
                graphics.SetClip(rowBounds);

                int left = rowBounds.Left + DataGridView.RowHeadersWidth;
                BriveVik.Drawing.Rectangle rect = new BriveVik.Drawing.Rectangle(left, rowBounds.Top, rowBounds.Width - DataGridView.RowHeadersWidth, rowBounds.Height);

                BriveVik.Drawing.Brush background = bSelected ? BriveVik.Drawing.SystemBrushes.Highlight : BriveVik.Drawing.SystemBrushes.Window;
                BriveVik.Drawing.IGraphicsExtensions.FillRectangle(g, background, rect);
                BriveVik.Drawing.IGraphicsExtensions.DrawImage(g, s_imgBerechnung, new BriveVik.Drawing.Point(rect.Left + 6, rect.Top + 2));

                Color textColor = bSelected ? SystemColors.HighlightText : DataGridView.ForeColor;
                using (SolidBrush textBrush = new SolidBrush(textColor))
                {
                    graphics.DrawString(s_text, DataGridView.Font, textBrush, new Point(rect.Left + 10 + s_imgBerechnung.Width, rect.Top + 4));
                }

                BriveVik.Drawing.GraphicsStateHelper.RestoreClip(g, state);
            }
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Timer tooltipTimer;
        private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnTabelle;
        private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnSpalte;
        private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnBezug;
        private System.Windows.Forms.DataGridViewImageColumn ColumnMatch;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextBerechnungen;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container owns the tooltip timer and the localized text, so disposing it
            // releases both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds the four columns in the fixed order Tabelle, Spalte, Bezug, Match, which
        /// SyncToGrid's cell arrays depend on. It also sets single, full-row selection with no
        /// user-added rows and wires the handlers above; the timer interval of 1000 ms is the hover
        /// delay for the match tooltip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableDefPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnTabelle = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.ColumnSpalte = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.ColumnBezug = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.ColumnMatch = new System.Windows.Forms.DataGridViewImageColumn();
            this.tooltipTimer = new System.Windows.Forms.Timer(this.components);
            this.locTextBerechnungen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTabelle,
            this.ColumnSpalte,
            this.ColumnBezug,
            this.ColumnMatch});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(2);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDoubleClick);
            this.dataGridView1.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellMouseLeave);
            this.dataGridView1.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseMove);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellChanged += new System.EventHandler(this.dataGridView1_CurrentCellChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridView1_RowsAdded);
            this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // ColumnTabelle
            // 
            this.ColumnTabelle.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnTabelle.DrawStyle = BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DrawStyles.ImageAndText;
            resources.ApplyResources(this.ColumnTabelle, "ColumnTabelle");
            this.ColumnTabelle.Name = "ColumnTabelle";
            this.ColumnTabelle.DataSourceRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DataSourceRequestedHandler(this.ColumnTabelle_DataSourceRequested);
            this.ColumnTabelle.UITypeDescriptorRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.ColumnTabelle_UITypeDescriptorRequested);
            // 
            // ColumnSpalte
            // 
            this.ColumnSpalte.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColumnSpalte.DrawStyle = BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DrawStyles.ImageAndText;
            resources.ApplyResources(this.ColumnSpalte, "ColumnSpalte");
            this.ColumnSpalte.Name = "ColumnSpalte";
            this.ColumnSpalte.DataSourceRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DataSourceRequestedHandler(this.ColumnSpalte_DataSourceRequested);
            this.ColumnSpalte.UITypeDescriptorRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.ColumnSpalte_UITypeDescriptorRequested);
            // 
            // ColumnBezug
            // 
            this.ColumnBezug.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnBezug.DrawStyle = BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DrawStyles.ImageAndText;
            resources.ApplyResources(this.ColumnBezug, "ColumnBezug");
            this.ColumnBezug.Name = "ColumnBezug";
            this.ColumnBezug.DataSourceRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DataSourceRequestedHandler(this.ColumnBezug_DataSourceRequested);
            this.ColumnBezug.UITypeDescriptorRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.ColumnBezug_UITypeDescriptorRequested);
            // 
            // ColumnMatch
            // 
            this.ColumnMatch.FillWeight = 20F;
            resources.ApplyResources(this.ColumnMatch, "ColumnMatch");
            this.ColumnMatch.Name = "ColumnMatch";
            // 
            // tooltipTimer
            // 
            this.tooltipTimer.Interval = 1000;
            this.tooltipTimer.Tick += new System.EventHandler(this.tooltipTimer_Tick);
            // 
            // locTextBerechnungen
            // 
            resources.ApplyResources(this.locTextBerechnungen, "locTextBerechnungen");
            // 
            // TableDefPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "TableDefPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
