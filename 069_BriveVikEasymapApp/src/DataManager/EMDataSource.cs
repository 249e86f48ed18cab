/*
 * Adds undo and redo for table edits, row additions and row removals to a provider-backed data
 * source, along with refresh, batch-update, filtered-view and XML persistence handling.
 * List-change events from the base class pass through EMDataSource_ExtendedListChanged, which
 * records UndoRowChanged and UndoRowAdd entries in the document's undo manager. Row removals are
 * recorded by OnAfterInternalRemoveAt as UndoRemoveRows entries, and InternalCommitRemove merges
 * runs of them into one entry. Undo entries store inner DataTable row indices and map them back to
 * outer rows with a binary search. The shared counter m_nUndoSuspended keeps replayed changes from
 * being recorded again. Refresh increments m_RefreshCount, which lets a recorded cell change
 * notice that the table was reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BriveVik.Data.Common;

using System.Diagnostics;
using BriveVik.Data.FormatSettings;
using BriveVik.Easymap.App.Doc;
using TableResources = BriveVik.Easymap.App.DataManager.Table_Resources;
using System.ComponentModel;
using BriveVik.Data;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.DataManager.EMRowState;
using BriveVik.Easymap.App.Factories;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Easymap.App.CalculatedData;
using Resources = BriveVik.Easymap.App.Properties.Resources;
using BriveVik.Data.Common.Columns;
using BriveVik.Common.UIElements;
using BriveVik.Undo;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Undo.Special;
using BriveVik.Common;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.DataManager {
    /// <summary>
    /// Data source used by the Easymap document; it links the base provider-backed source to the
    /// document's DataManager, undo manager, grid views and XML persistence.
    /// </summary>
    [Editor(typeof(EMDataSourceEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
    public class EMDataSource : ProviderBasedDataSource, IExternalResourceDependent, IDataManagerProperty, IDataManagerPropertyEx, IEMDocumentProperty, IPerformanceMonitorSource, IBatchUpdate, IIconProvider, ICommandSupport, IFilteredViewSource, IFilteredViewSourceChanged {

        /// <summary>
        /// Number of rows announced with ItemAdding but not yet confirmed with ItemAdded; while it
        /// is above zero and a new row is pending, single-cell changes are not recorded.
        /// </summary>
        int m_nAddingItem = 0;

        /// <summary>
        /// Nesting counter for SuspendGenerateUndo/ResumeGenerateUndo; undo recording is off while
        /// it is above zero.
        /// </summary>
        int m_nUndoSuspended = 0;

        /// <summary>
        /// Global switch for the Trace output written by the nested undo classes.
        /// </summary>
        public static bool DoUndoTraces = false;

        /// <summary>
        /// Built lazily on the first read of Commands.
        /// </summary>
        CommandCollection m_Commands;

        #region Undo

        /// <summary>
        /// Counts ItemAdding against ItemAdded, so that cell changes made while a new row is being
        /// filled in are not recorded on their own. The add step stores the whole row once the row
        /// is complete. A new row cancelled (CancelNew) gets no ItemAdded, so once no row is pending
        /// any more (AddNewRowIndex), cell changes are recorded again.
        /// </summary>
        void EMDataSource_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e) {
            if (IsGenerateUndoSuspended)
                return;

            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdding)
                ++m_nAddingItem;

            // Example: the user adds a row and types into two cells. ItemAdding raises the counter
            // to 1 and AddNewRowIndex is set, so both ItemChanged events are skipped. ItemAdded
            // then records the finished row once.
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemChanged)
                if (m_nAddingItem == 0 || AddNewRowIndex < 0)
                    SaveItemChangedUndo(e);

            // The counter is decremented before the row is stored so a later edit of that row,
            // once it is no longer pending, is recorded as a cell change.
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdded) {
                --m_nAddingItem;
                SaveItemAddedUndo(e);
            }
        }

        /// <summary>
        /// Calls nest: each Suspend needs exactly one Resume, which is why callers in this class
        /// pair them in try/finally. Interlocked keeps the counter consistent if calls come from
        /// more than one thread.
        /// </summary>
        public void SuspendGenerateUndo() {
            System.Threading.Interlocked.Increment(ref m_nUndoSuspended);
        }

        public void ResumeGenerateUndo() {
            System.Threading.Interlocked.Decrement(ref m_nUndoSuspended);
        }

        public bool IsGenerateUndoSuspended { get { return m_nUndoSuspended > 0; } }

        /// <summary>
        /// Stores one cell edit as an UndoRowChanged, and skips the event if saving is in progress,
        /// undo is suspended, there is no DataManager, the change was cancelled, or it has no row
        /// or column.
        /// </summary>
        void SaveItemChangedUndo(ExtendedListChangedEventArgs e) {
            if (Saving || IsGenerateUndoSuspended || DataManager == null)
                return;
            if (e.Cancel)
                return;
            if (e.RowIndex < 0)
                return;
            if (e.PropertyDescriptor == null)
                return;

            // The current cell value is compared with the event's old value; if they are equal the
            // edit left nothing to undo, so no entry is made.
            object oldValue1 = Columns[e.PropertyDescriptor.Name][e.RowIndex];
            if (Object.Equals(oldValue1, e.OldValue))
                return;
            
            // If a container is already open, the entry joins it so a larger operation undoes as
            // one step. Otherwise a container is opened just for this edit and closed in the
            // finally block even when AddUndoDirect throws.
            bool InUndoContainer = DataManager.Document.UndoManager.CurrentUndoContainer != null;
            if (!InUndoContainer)
                DataManager.Document.UndoManager.BeginContainer(Resources.TabellenzeileAendern);

            try {
                DataManager.Document.UndoManager.AddUndoDirect(new UndoRowChanged(this, e));
            }
            finally {

                if (!InUndoContainer)
                    DataManager.Document.UndoManager.EndContainer();
            }
        }


        /// <summary>
        /// Records a completed new row as an UndoRowAdd in its own container. It is guarded like
        /// SaveItemChangedUndo, except that no column is needed.
        /// </summary>
        void SaveItemAddedUndo(ExtendedListChangedEventArgs e) {
            if (Saving || IsGenerateUndoSuspended || DataManager == null)
                return;
            if (e.Cancel)
                return;
            if (e.RowIndex < 0)
                return;

            DataManager.Document.UndoManager.BeginContainer(Resources.TabellenzeileAendern);
            try {
                DataManager.Document.UndoManager.AddUndoDirect(new UndoRowAdd(this, e));
            }
            finally {
                DataManager.Document.UndoManager.EndContainer();
            }
        }

        /// <summary>
        /// Undo entry for removed rows; it keeps each row's inner DataTable index together with a
        /// copy of its values in parallel lists. InternalCommitRemove may append the lists of later
        /// entries to this one.
        /// </summary>
        class UndoRemoveRows : IUndo {

            EMDataSource DataSource { get; set; }

            public UndoRemoveRows(EMDataSource sender, int[] rowIndizies) {
                _Items = new List<object[]>();
                _RowIndizies = new List<int>();
                DataSource = sender;
                foreach (int rowIndex in rowIndizies) {
                    // Outer indices that do not resolve to a DataSourceRow are skipped, so the two
                    // lists can be shorter than the input array.
                    DataSourceRow row = sender[rowIndex] as DataSourceRow; 
                    if (row == null)
                        continue;
                    DataRowView rowView = (DataRowView)row.InnerRow;
                    DataRow innerRow = rowView.Row;
                    // A freshly added row is accepted first. RejectChanges on a deleted Added row
                    // would drop it from the table, while an accepted row comes back, which the
                    // restore in DoUndo relies on.
                    if (innerRow.RowState == DataRowState.Added)
                        innerRow.AcceptChanges();
                    // The inner table index, not the outer position, is stored because outer
                    // positions shift as rows are removed or filtered.
                    _RowIndizies.Add(innerRow.Table.Rows.IndexOf(innerRow));
                    _Items.Add(innerRow.ItemArray);

                }
            }

            protected internal List<object[]> _Items;
            protected internal List<int> _RowIndizies;

            public void DoUndo() {
                DoUndo(DataSource, _RowIndizies, _Items);
            }

            /// <summary>
            /// Restores rows in two phases. The first runs with outer events disabled: it rejects
            /// each deletion and writes back the saved values while collecting the ItemAdded
            /// indices raised by the inner list. The second replays those as ItemAdding/ItemAdded
            /// notifications with undo generation suspended, so listeners see the rows return
            /// without new undo entries. An entry emptied by merging returns here at once.
            /// </summary>
            protected internal static void DoUndo(EMDataSource dataSource, List<int> rowIndizies, List<object[]> items) {
                if (dataSource == null)
                    return;
                if (rowIndizies == null || rowIndizies.Count == 0)
                    return;

                List<int> addedIndizies = new List<int>();
                ListChangedEventHandler addedHandler = delegate(object sender, ListChangedEventArgs args) {
                    if (args.ListChangedType == ListChangedType.ItemAdded)                    
                        addedIndizies.Add(args.NewIndex);
                };

                // Pending removals are committed before the restore, so the rows the entry points
                // to are in their committed state when RejectChanges runs.
                dataSource.InternalDisableEvents();
                dataSource.CommitRemove();                
                try {

                    ((IBindingList)dataSource.InnerList).ListChanged += addedHandler;
                    try {
                        List<int> rowIndizies1 = new List<int>(rowIndizies);
                        // Indices are stored in ascending inner-table order, so reversing them
                        // restores the rows from the highest index down; the saved item arrays
                        // are read in the same reversed order.
                        rowIndizies1.Reverse();
                        // BeginLoadData/EndLoadData bracket the bulk ItemArray writes; the finally
                        // block ends loading even if one row fails.
                        dataSource.InnerDataTable.BeginLoadData();
                        try {
                            for (int i = 0; i < rowIndizies1.Count; ++i) {
                                int index = rowIndizies1[i];
                                object[] item = items[rowIndizies1.Count - 1 - i];
                                DataRow row = dataSource.InnerDataTable.Rows[index];
                                row.RejectChanges();
                                row.ItemArray = item;
                            }
                        }
                        finally {
                            dataSource.InnerDataTable.EndLoadData();
                        }

                    }
                    finally {
                        ((IBindingList)dataSource.InnerList).ListChanged -= addedHandler;
                    }
                }
                finally {
                    dataSource.InternalEnableEvents();
                    // Runs after events are re-enabled so bound views redraw the restored rows.
                    dataSource.InvalidateAll();
                }

                dataSource.SuspendGenerateUndo();
                try {
                    // The replayed notifications are wrapped in one data batch update.
                    dataSource.BeginDataBatchUpdate();
                    try {

                        foreach (int innerRowIndex in addedIndizies) {                            
                            if (DoUndoTraces)
                                Trace.TraceInformation("UndoRowDelete.DoUndo {1}: {0}", innerRowIndex, dataSource.Caption);

                            dataSource.FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.ItemAdding, null, innerRowIndex));
                            dataSource.FireListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, innerRowIndex));
                            dataSource.FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.ItemAdded, null, innerRowIndex));
                        }
                    }
                    finally {
                        dataSource.EndDataBatchUpdate();
                    }
                }
                finally {
                    dataSource.ResumeGenerateUndo();
                }
            }

            public void DoRedo() {
                DoRedo(DataSource, _RowIndizies, true);
            }

            /// <summary>
            /// Binary search for the outer row whose inner row has the given inner table index; it
            /// assumes outer rows are sorted by ascending inner index and returns -1 if no match is
            /// found. Example: outer rows over inner indices 0, 2, 5, 7 and a search for 5: l=0,
            /// h=3, m=1 gives 2&lt;5, so l=2; m=2 gives 5, so it returns 2.
            /// </summary>
            internal static int InnerIndexToOuterIndex(EMDataSource dataSource, int innerIndex) {

                int l = 0;
                int h = dataSource.Rows.Count - 1;
                while(true) {
                    if (l > h)
                        return -1;
                    int m = (l + h) / 2;
                    DataSourceRow row = (DataSourceRow)dataSource.Rows[m];
                    int tmpInnerIndex = dataSource.InnerDataTable.Rows.IndexOf(((DataRowView)row.InnerRow).Row);
                    if (tmpInnerIndex == innerIndex)
                        return m;
                    if (tmpInnerIndex < innerIndex)
                        l = m + 1;
                    else if (tmpInnerIndex > innerIndex)
                        h = m - 1;
                }
            }

            /// <summary>
            /// Removes the rows again by mapping each stored inner index to its current outer
            /// position and calling RemoveAt. Undo generation is suspended so
            /// OnAfterInternalRemoveAt records nothing, and a row that cannot be found throws.
            /// UndoRowAdd.DoUndo uses this path as well.
            /// </summary>
            protected internal static void DoRedo(EMDataSource dataSource, List<int> rowIndizies, bool commit) {
                dataSource.SuspendGenerateUndo();
                try {
                    dataSource.BeginDataBatchUpdate();
                    try {
                        foreach (int innerRowIndex in rowIndizies) {
                            int index = InnerIndexToOuterIndex(dataSource, innerRowIndex);
                            if (index < 0)
                                throw new Exception("3778494963");
                            dataSource.RemoveAt(index);
                        }
                    }
                    finally {
                        dataSource.EndDataBatchUpdate();
                    }
                }
                finally {
                    dataSource.ResumeGenerateUndo();
                }
            }

            public void Dispose() {
                _Items = null;
                _RowIndizies = null;
                DataSource = null;
            }
        }

        /// <summary>
        /// Undo entry for one added row: undoing removes it, and redoing restores its saved values
        /// through the UndoRemoveRows code.
        /// </summary>
        class UndoRowAdd : IUndo {
            EMDataSource DataSource;
            int _LastRefreshCount;
            object[] _ItemArray;
            int _RowIndex;
            
            /// <summary>
            /// Throws if the outer row at e.RowIndex is not a DataSourceRow. Accepting the row here
            /// lets a later restore through RejectChanges bring it back instead of dropping it.
            /// </summary>
            public UndoRowAdd(EMDataSource sender, ExtendedListChangedEventArgs e) {
                DataSource = sender;
                _LastRefreshCount = DataSource.m_RefreshCount;
                DataSourceRow row = DataSource[e.RowIndex] as DataSourceRow;
                if (row == null)
                    throw new ArgumentException("112102122011");
                DataRowView rowView = (DataRowView)row.InnerRow;
                DataRow innerRow = rowView.Row;
                innerRow.AcceptChanges();
                _RowIndex = DataSource.InnerDataTable.Rows.IndexOf(innerRow);
                _ItemArray = innerRow.ItemArray;

                if (DoUndoTraces)
                    Trace.TraceInformation("UndoRowChanged.UndoRowAdd {2}: {0}, {1}", e.RowIndex, _RowIndex, DataSource.Caption);
            }

            /// <summary>
            /// Undoing an add reuses the removal path with a one-element index list.
            /// </summary>
            public void DoUndo() {
                List<int> rowIndizies = new List<int>();
                rowIndizies.Add(_RowIndex);
                UndoRemoveRows.DoRedo(DataSource, rowIndizies, true);
            }

            /// <summary>
            /// Redoing an add reuses the restore path with the single saved value array.
            /// </summary>
            public void DoRedo() {
                List<int> rowIndizies = new List<int>();
                rowIndizies.Add(_RowIndex);
                List<object[]> items = new List<object[]>();
                items.Add(_ItemArray);
                UndoRemoveRows.DoUndo(DataSource, rowIndizies, items);
            }

            public void Dispose() {
                DataSource = null;
                _ItemArray = null;
            }
        }

        /// <summary>
        /// Undo entry for one cell change, identified by inner table row index and column name,
        /// holding both the old and the new value.
        /// </summary>
        class UndoRowChanged : IUndo {
            private EMDataSource _DataSource;
            private int _RowIndex;
            private object _OldValue;
            private object _NewValue;
            private int _LastRefreshCount;
            private string _ColumnName;

            public UndoRowChanged(EMDataSource sender, ExtendedListChangedEventArgs e) {
                _DataSource = sender;
                    _LastRefreshCount = _DataSource.m_RefreshCount;
                    _OldValue = e.OldValue;
                    _NewValue = e.NewValue;
                    DataSourceRow row = _DataSource[e.RowIndex] as DataSourceRow;
                    if (row == null)
                        throw new ArgumentException("112102122011");
                    DataRowView rowView = (DataRowView)row.InnerRow;
                    DataRow innerRow = rowView.Row;
                    _RowIndex = _DataSource.InnerDataTable.Rows.IndexOf(innerRow);
                    // The column name, not the PropertyDescriptor, is kept;
                    // FireBeforeAfterItemChanged looks the descriptor up again from Columns when
                    // it fires.
                    _ColumnName = e.PropertyDescriptor.Name;

                    if (DoUndoTraces)
                        Trace.TraceInformation("UndoRowChanged.UndoRowChanged {0}: {1}: {2}->{3}", _DataSource.Caption, _RowIndex, _OldValue, _NewValue);
            }

            /// <summary>
            /// Raises ItemChanging or ItemChanged for the stored cell. With switchOldNew set, old
            /// and new are swapped, so an undo reports the change from the new value back to the
            /// old one. The outer row index is recomputed each time because it may have moved since
            /// recording.
            /// </summary>
            void FireBeforeAfterItemChanged(bool beforeChange, bool switchOldNew) {
                    ExtendedListChangedType type = beforeChange ? ExtendedListChangedType.ItemChanging : ExtendedListChangedType.ItemChanged;
                    ExtendedListChangedEventArgs args = new ExtendedListChangedEventArgs(type);
                    args.OldValue = switchOldNew ? _NewValue : _OldValue;
                    args.NewValue = switchOldNew ? _OldValue : _NewValue;
                    args.RowIndex = UndoRemoveRows.InnerIndexToOuterIndex(_DataSource, _RowIndex);
                    args.PropertyDescriptor = ((System.ComponentModel.PropertyDescriptor)_DataSource.Columns[_ColumnName].PropertyDescriptor);
                    _DataSource.FireExtendedListChanged(args);
            }

            public void DoUndo() {
                // Nothing happens if the source was refreshed after recording, because the stored
                // inner row index may then point to a different row.
                if ((_DataSource == null) || (_DataSource.m_RefreshCount != _LastRefreshCount))
                    return;

                // The write goes straight to the inner DataTable between the changing and changed
                // notifications; suspension keeps the ItemChanged event it raises from recording a
                // new undo entry.
                _DataSource.SuspendGenerateUndo();
                try {
                    if (DoUndoTraces)
                        Trace.TraceInformation("UndoRowChanged.DoUndo {0}: {1}: {2}->{3}", _DataSource.Caption, _RowIndex, _DataSource.InnerDataTable.Rows[_RowIndex][_ColumnName], _OldValue);

                    FireBeforeAfterItemChanged(true, true);
                    _DataSource.InnerDataTable.Rows[_RowIndex][_ColumnName] = _OldValue;
                    FireBeforeAfterItemChanged(false, true);
                }
                finally {
                    _DataSource.ResumeGenerateUndo();
                }
            }

            /// <summary>
            /// Mirror of DoUndo that writes the new value again and reports old and new in their
            /// original order.
            /// </summary>
            public void DoRedo() {
                if ((_DataSource == null) || (_DataSource.m_RefreshCount != _LastRefreshCount))
                    return;
                
                _DataSource.SuspendGenerateUndo();
                try {
                    if (DoUndoTraces)
                        Trace.TraceInformation("UndoRowChanged.DoUndo {0}: {1}: {2}->{3}", _DataSource.Caption, _RowIndex, _DataSource.InnerDataTable.Rows[_RowIndex][_ColumnName], _NewValue);

                    FireBeforeAfterItemChanged(true, false);
                    _DataSource.InnerDataTable.Rows[_RowIndex][_ColumnName] = _NewValue;
                    FireBeforeAfterItemChanged(false, false);
                }
                finally {
                    _DataSource.ResumeGenerateUndo();
                }
            }
            public void Dispose() {
                _DataSource = null;
                _NewValue = null;
                _OldValue = null;
            }
        }

        /// <summary>
        /// No state is carried from before to after an inner row removal; the undo for removals is
        /// built in OnAfterInternalRemoveAt instead.
        /// </summary>
        protected override object OnBeforeRemoveInnerRows(int[] indizies) {
            return null;
        }

        protected override void OnAfterRemoveInnerRows(object state) {
        }

        /// <summary>
        /// Records one UndoRemoveRows per removed row without opening a container;
        /// InternalCommitRemove can later merge neighbouring entries.
        /// </summary>
        protected override void OnAfterInternalRemoveAt(int rowIndex) {
            if (IsGenerateUndoSuspended) return;

            DataManager.Document.UndoManager.AddUndoDirect(new UndoRemoveRows(this, new int[]{rowIndex}));
        }
        
        /// <summary>
        /// Merges runs of adjacent UndoRemoveRows entries in the current undo container. Example: a
        /// stack of A (removes 3), B (removes 5), another entry, then D (removes 1) leaves A
        /// holding 3 and 5, B emptied, and D unchanged. It does nothing if no removal was pending,
        /// undo is suspended, or no container is open.
        /// </summary>
        protected override void InternalCommitRemove() {
            // Read before the base call, so the test below sees the pending removals as they were
            // when the commit started.
            int count = _RemoveAtList.Count;
            base.InternalCommitRemove();
            if (count <= 0)
                return;
            if (IsGenerateUndoSuspended)
                return;
            if (DataManager.Document.UndoManager == null)
                return;
            UndoContainer cont = DataManager.Document.UndoManager.CurrentUndoContainer;
            if (cont == null)
                return;            
            // The stack is copied into a list before entries are changed through it.
            List<IUndo> undos = new List<IUndo>(DataManager.Document.UndoManager.CurrentUndoContainer.UndoStack);
            UndoRemoveRows lastRemoveUndo = null;
            foreach (IUndo un in undos) {
                if (!(un is UndoRemoveRows)) {
                    lastRemoveUndo = null;
                    continue;
                }
                UndoRemoveRows rmu = (UndoRemoveRows)un;
                if (lastRemoveUndo == null) {
                    lastRemoveUndo = rmu;
                    continue;
                }
                // Emptied entries stay on the stack but do nothing when undone or redone, because
                // both lists are then empty.
                lastRemoveUndo._RowIndizies.AddRange(rmu._RowIndizies);
                lastRemoveUndo._Items.AddRange(rmu._Items);
                rmu._RowIndizies.Clear();
                rmu._Items.Clear();
            }
        }
        
        #endregion Undo

        /// <summary>
        /// Begin and end batch markers of the same source share this ID.
        /// </summary>
        string GetDataSourceUndoActionID() {
            return "EMDataSource_" + Name;
        }

        /// <summary>
        /// Undo marker that brackets a recorded batch: its auto-sync hooks call
        /// BeginDataBatchUpdate and EndDataBatchUpdate on the source while undo or redo runs. The
        /// chosen Mode says which side of the bracket it is.
        /// </summary>
        class DataBatchUpdateUndo : AutoSyncUndo {

            protected IDataSource DataSource { get; set; }
            
            public DataBatchUpdateUndo(IDataSource dataSource, Mode mode, string actionID) : base(mode, actionID) {
                DataSource = dataSource;
            }

            protected override void DiasableAutoSync() {
                DataSource.BeginDataBatchUpdate();
            }

            protected override void EnableAutoSync() {
                DataSource.EndDataBatchUpdate();
            }

            protected override string GetUndoName() {
                return "DataBatchUpdateUndo";
            }

            public override void Dispose() {
                DataSource = null;
            }
        }

        /// <summary>
        /// Adds a begin marker only while undo is on and m_BatchUpdateRunning is zero. The test
        /// runs before the base call, so it reads the counter as it was before this begin.
        /// </summary>
        protected override void InternalBeginDataBatchUpdate() {
            if (!IsGenerateUndoSuspended &&
                (m_BatchUpdateRunning == 0)
                ) {
                DataManager.Document.UndoManager.AddUndo(
                    String.Format("Begin DBU: '{0}'", Caption), new DataBatchUpdateUndo(
                        this, AutoSyncUndo.Mode.BeginUpdate, GetDataSourceUndoActionID()
                    )
                );
            }
            base.InternalBeginDataBatchUpdate();
        }

        /// <summary>
        /// Here the test runs after the base call, so it reads the counter as it is after this end;
        /// this is the counterpart of the begin marker.
        /// </summary>
        protected override void InternalEndDataBatchUpdate() {
            base.InternalEndDataBatchUpdate();
            if (!IsGenerateUndoSuspended &&
                (m_BatchUpdateRunning == 0)
                ) {
                DataManager.Document.UndoManager.AddUndo(
                    String.Format("End DBU: '{0}'", Caption), new DataBatchUpdateUndo(
                        this, AutoSyncUndo.Mode.EndUpdate, GetDataSourceUndoActionID()
                    )
                );
            }
        }
        #region Columns

        /// <summary>
        /// Diesselben ColumnNames wie in TableBase.
        /// </summary>
        public const String RowIndexColumnName = "__RowIndex";
        #endregion Columns




        #region ICommandSupport


        /// <summary>
        /// Lazily creates one default command in the table-selection category; running it shows
        /// this source in a table window.
        /// </summary>
        public CommandCollection Commands {
            get {
                if (m_Commands == null) {
                    m_Commands = new CommandCollection();
                    CommandWithCategory cmd = new CommandWithCategory("cmdShowTableWindow", "Show Table Window", false,
                        delegate(object _s, GeneralCommandEventArgs _a) {
                            cmdShowTableWindow_Click(_s, EventArgs.Empty);
                        }
                    );
                    cmd.Category = Tabellenauswahl.CommandCategory;
                    cmd.DefaultCommand = true;
                    m_Commands.Add(cmd);
                }
                return m_Commands;
            }
        }

        void cmdShowTableWindow_Click(object sender, EventArgs e) {

            // An existing grid control bound to this source is activated, and a new table view is
            // created only when none is found.
            var compos = DocumentHelper.FindBoundComponents(DataManager.Document, this, null, typeof(Easymap.Controls.GridControl.GridControl));
            if (compos != null && compos.Length > 0) {
                DataManager.Document.Form.ActivateComponent(compos[0]);
                return;
            }

            DocumentHelper.CreateTableView(DataManager.Document, this);
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Each constructor installs the EM-specific provider adapter and subscribes the undo
        /// handler; the DataManager overloads chain to these two.
        /// </summary>
        public EMDataSource() {
            Adapter = new EMProviderAdapter(this);
            base.ExtendedListChanged += new EventHandler<ExtendedListChangedEventArgs>(EMDataSource_ExtendedListChanged);
        }

        public EMDataSource(IDataProvider provider) : base(provider) {
            Adapter = new EMProviderAdapter(this);
            base.ExtendedListChanged += new EventHandler<ExtendedListChangedEventArgs>(EMDataSource_ExtendedListChanged);
        }

        public EMDataSource(DataManager dataManager) : this() {
            DataManager = dataManager;
        }

        public EMDataSource(DataManager dataManager, IDataProvider provider) : this(provider) {
            DataManager = dataManager;
        }

        /// <summary>
        /// Registers the type description provider for EMDataSource once per type.
        /// </summary>
        static EMDataSource() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMDataSource));
        }
        #endregion Konstruktoren


        /// <summary>
        /// Drops all subscribers of this class's own events before the base class is disposed.
        /// </summary>
        public override void Dispose() {
            BeforeBeginRefresh = null;
            AfterBeginRefresh = null;
            BeforeEndRefresh = null;
            AfterEndRefresh = null;

            FilteredViewChanged = null;
            base.Dispose();
        }

        public virtual void SetInnerDataSource(object innerDataSource) {
            InnerDataSource = innerDataSource;
        }

        #region ICaption overrides

        /// <summary>
        /// The inner DataTable (or the saved rows not loaded yet) and the filtered view keep the
        /// same caption as this source.
        /// </summary>
        protected override void OnCaptionChanged() {
            base.OnCaptionChanged();

            // When the inner source is not yet a DataTable, the saved internal table gets the
            // caption instead.
            if (m_InnerDataSource is DataTable) {
                ((DataTable)m_InnerDataSource).TableName = Caption;
            }
            else if (m_SavedInternalTable != null) {
                m_SavedInternalTable.TableName = Caption;
            }

            if (_FilteredDataSource != null) {
                _FilteredDataSource.Caption = Caption;
            }
        }

        #endregion ICaption overrides
        #region implements IDataManagerProperty

        public DataManager DataManager {
            get;
            set;
        }

        /// <summary>
        /// Read-only in practice: the document always comes from DataManager, and the setter
        /// throws.
        /// </summary>
        public EMDocument Document {
            get {
                if (DataManager != null)
                    return DataManager.Document;
                return null;
            }
            set {
                throw new NotSupportedException();
            }
        }

        #endregion implements IDataManagerProperty

        #region IPerformanceMonitorSource Members

        /// <summary>
        /// Returns the document's performance monitor, or null when the source is not attached to a
        /// document.
        /// </summary>
        IPerformanceMonitor IPerformanceMonitorSource.GetPerformanceMonitor() {
            if (Document != null)
                return Document.PerformanceMonitor;
            return null;
        }

        #endregion

        #region DataProvider

        /// <summary>
        /// A provider that accepts a monitor source gets this instance, so its timings reach the
        /// document's performance monitor.
        /// </summary>
        protected override void OnDataProviderChanged() {
            base.OnDataProviderChanged();
            IPerformanceMonitorSourceProperty ips = DataProvider as IPerformanceMonitorSourceProperty;
            if (ips != null)
                ips.PerformanceMonitorSource = this;
        }

        #endregion DataProvider
        #region ITableBase Members

        /// <summary>
        /// The row-index column and the EM row-state column are added after the columns generated
        /// from the schema.
        /// </summary>
        public override void AutoGenerateColumns(DataTable sourceSchema) {
            base.AutoGenerateColumns(sourceSchema);

            Columns.Add(new RowIndexColumn());
            Columns.Add(new EMRowStateColumn(this));
        }


        public override ColumnGenerator GetColumnGenerator() {
            return new MyColumnGenerator();
        }


        /// <summary>
        /// Keeps column captions unique: while another column has the same caption, the caption is
        /// replaced with LTComponentHelper.GetNextName and checked again. This happens only when an
        /// inner list exists and structural changes are not suspended.
        /// </summary>
        protected override void OnColumnAdded(object sender, EventArgs e) {
            if (m_InnerList != null && !SuspendStructuralChanges) {
                Column col = sender as Column;
                if (col != null && col.Caption != null) {
                    //wenn der neue Name bereits vergeben ist, dann den nächsten nehmen
                    for (Column c = Columns.FindByCaptionLocal(col.Caption); c != null && c != col; c = Columns.FindByCaptionLocal(col.Caption))
                        col.Caption = LTComponentHelper.GetNextName(col.Caption, false);
                }
            }
            base.OnColumnAdded(sender, e);
        }
        #endregion

        /// <summary>
        /// Makes each of the three column sources produce an EMColumn, so generated columns are EM
        /// columns.
        /// </summary>
        public class MyColumnGenerator : ColumnGenerator {

            protected override Column CreateColumn(DataSourceBase ds) {
                return new EMColumn();                
            }

            protected override Column CreateColumn(DataColumn innerColumn) {
                return new EMColumn(innerColumn);
            }

            protected override Column CreateColumn(System.ComponentModel.PropertyDescriptor innerColumn) {
                return new EMColumn(innerColumn);
            }
        }
        #region EMProviderAdapter

        /// <summary>
        /// Adapter that reformats key columns while a table is read: columns with a
        /// KeyFormatSetting converter are read as strings and each value is formatted as its row
        /// arrives.
        /// </summary>
        class EMProviderAdapter : ProviderAdapter {
            public EMProviderAdapter(EMDataSource dataSource) : base(dataSource) {
            }

            Dictionary<string, IFormatSetting> m_TmpFormatSettings = null;

            /// <summary>
            /// Only non-calculated columns whose TypeConverter is a KeyFormatSetting are collected,
            /// keyed by inner column name, and their DataType is switched to string before rows are
            /// read.
            /// </summary>
            protected override void InternalBeginRead(DataTable tbl) {
                base.InternalBeginRead(tbl);
                m_TmpFormatSettings = new Dictionary<string, IFormatSetting>();
                foreach (Column col in DataSource.Columns) {
                    if (!col.IsCalculated && col.TypeConverter is KeyFormatSetting) {
                        m_TmpFormatSettings.Add(col.InnerColumnName, (IFormatSetting)col.TypeConverter);
                        col.DataType = typeof(string);
                    }
                    else
                        continue;
                }
            }

            /// <summary>
            /// Rows the base rejects are passed on unchanged as rejected. For accepted rows, each
            /// collected column is formatted with the source's culture, and a null result is stored
            /// as DBNull.
            /// </summary>
            protected override bool InternalHandleNewRow(DataTable tbl, DataRow row) {
                if (!base.InternalHandleNewRow(tbl, row))
                    return false;

                object OrigValue = null;

                if (m_TmpFormatSettings == null) return true;

                var ci = DataSource.CultureInfo;

                foreach (KeyValuePair<string, IFormatSetting> kvp in m_TmpFormatSettings) {
                    try {
                        OrigValue = row[kvp.Key]; //Format wirft eine Exception wenn row[kvp.Key] DBNull ist
                        if (OrigValue == DBNull.Value) continue;

                        //KeyFormatSetting.Format wirft eine FormatException wenn 'OrigValue' den Suchkriterien nicht entspricht.
                        OrigValue = kvp.Value.Format(OrigValue, ci);
                        if (OrigValue == null)
                            OrigValue = DBNull.Value;

                        row[kvp.Key] = OrigValue;
                    }
                    catch (Exception) {
                    }
                }
                return true;
            }

            /// <summary>
            /// The map is cleared so rows handled outside a read are not reformatted.
            /// </summary>
            protected override void InternalEndRead(DataTable tbl) {
                m_TmpFormatSettings = null;
                base.InternalEndRead(tbl);
            }
        }
        #endregion EMProviderAdapter

        #region Refresh

        /// <summary>
        /// Kein Interface weil ich nicht auf weiteres "warte"
        /// </summary>
        public event EventHandler BeforeBeginRefresh;
        public event EventHandler AfterBeginRefresh;

        /// <summary>
        /// Opens a data batch update and reloads through the base Refresh; the batch stays open
        /// until EndRefresh, so callers must pair the two calls.
        /// </summary>
        public void BeginRefresh() {
            if (BeforeBeginRefresh != null)
                BeforeBeginRefresh(this, EventArgs.Empty);

            BeginDataBatchUpdate();
            InternalRefresh();

            if (AfterBeginRefresh != null)
                AfterBeginRefresh(this, EventArgs.Empty);
        }

        public event EventHandler BeforeEndRefresh;
        public event EventHandler AfterEndRefresh;

        /// <summary>
        /// Closes the batch opened by BeginRefresh and then raises Complete so listeners can
        /// rebuild after the reload.
        /// </summary>
        public void EndRefresh() {

            if (BeforeEndRefresh != null)
                BeforeEndRefresh(this, EventArgs.Empty);

            EndDataBatchUpdate();

            FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.Complete));

            if (AfterEndRefresh != null)
                AfterEndRefresh(this, EventArgs.Empty);
        }


        /// <summary>
        /// Bitte Beachten
        /// Das alte Refresh ruft BeginRefresh + EndRefresh auf.
        /// </summary>
        public override void Refresh() {
            // Only this method increments m_RefreshCount. Calling BeginRefresh/EndRefresh directly
            // reloads the data without invalidating recorded cell-change undo entries.
            BeginRefresh();
            System.Threading.Interlocked.Increment(ref m_RefreshCount);
            EndRefresh();
        }

        int m_RefreshCount = 0;

        private void InternalRefresh() {
            base.Refresh();
        }

        #endregion Refresh

        #region BatchUpdate

        /// <summary>
        /// The data bindings that DataManager reports for this source.
        /// </summary>
        IEnumerable<IDataBinding> DataBindingsForBatchUpdate {
            get {
                return DataManager.GetDatabindings(this);
            }
        }

        int m_BatchUpdate = 0;

        /// <summary>
        /// Only the first, outermost call unbinds; bindings are released in reverse order and the
        /// filtered view is dropped.
        /// </summary>
        public void BeginBatchUpdate() {
            if (System.Threading.Interlocked.Increment(ref m_BatchUpdate) == 1) {
                foreach (IDataBinding binding in DataBindingsForBatchUpdate.Reverse<IDataBinding>())
                    binding.UnBind();
                InternalResetFilteredView();
            }
        }

        public bool BatchUpdateInProgress {
            get {
                return m_BatchUpdate > 0;
            }
        }

        /// <summary>
        /// Only the call that brings the counter back to zero resets the source, drops any filtered
        /// view created meanwhile, rebinds in forward order, and resets again. Because the
        /// preserved filter expression is cleared as well, the next GetFilteredView starts
        /// unfiltered. An unmatched call throws, but only after the counter has already gone below
        /// zero.
        /// </summary>
        public void EndBatchUpdate() {
            int nZero = System.Threading.Interlocked.Decrement(ref m_BatchUpdate);
            if (nZero == 0) {
                Reset();
                InternalResetFilteredView();
                foreach (IDataBinding binding in DataBindingsForBatchUpdate)
                    binding.Bind();
                Reset();
            }
            if (nZero < 0)
                throw new InvalidOperationException();
        }


        #endregion BatchUpdate

        #region ITableBase Members

        /// <summary>
        /// Filter rows for this source are EMFilterRow instances tied to the document.
        /// </summary>
        public override FilterRow CreateFilterRow() {
            return new EMFilterRow(DataManager.Document, this);
        }
        #endregion

        internal void SetInnerDataSource(DataTable tbl) {
            InnerDataSource = tbl;
        }

        public override bool AllowEdit {
            get {
                return true;
            }
        }

        /// <summary>
        /// Reads the table under a marquee progress operation when the document provides an
        /// IProgress service. On any failure it reports the error and installs an empty schema
        /// table, so the source stays usable with no rows.
        /// </summary>
        protected override void InternalGetTable() {
            try {
                using (var op = DataManager?.Document?.GetService<IProgress>()?.BeginOperation(string.Format(global::BriveVik.Easymap.App.Properties.Resources.LeseTabelle0, Caption))) {
                    op?.Progress(new ProgressOperationArgs { ProgressMarquee = true });
                    base.InternalGetTable();
                }
            }
            catch (ConstraintException exPK) {
                // Builds a comma-separated key list for the message, for example "Id, Code"; a
                // failure while reading PrimaryKey leaves the list as built so far.
                string keys = "";
                try {
                    foreach (string s in PrimaryKey) {
                        if (!String.IsNullOrEmpty(keys))
                            keys += ", ";
                        keys += s;
                    }
                }
                catch {
                    // NOP
                }
                // While the document is initializing, the error goes to its status list instead of
                // a dialog; otherwise it is shown to the user.
                if (DataManager != null && DataManager.Document != null && DataManager.Document.Initializing) {
                    DataManager.Document.XmlStatusInfoList.Add(new XmlStatusInfo(XmlStatusInfoType.Error, ErrorTableTitle, string.Format(Resources.ErrPrimaryKey, Caption, keys), exPK));
                }
                else {
                    TraceHelper.DisplayError(DataManager?.Document?.Form.ToIWindow(), exPK, string.Format(Resources.ErrPrimaryKey, Caption, keys), true);
                }
                //Leere InnerDataSource stellen.
                InnerDataSource = Adapter.CreateSchemaTableFromDataSource();
            }
            catch (Exception ex) {
                // Any other read failure gets a generic message but takes the same two reporting
                // paths.
                string emsg = string.Format(Resources.ErrReadingTable, Caption);

                if (DataManager != null && DataManager.Document != null && DataManager.Document.Initializing) {
                    DataManager.Document.XmlStatusInfoList.Add(new XmlStatusInfo(XmlStatusInfoType.Error, ErrorTableTitle, emsg, ex));
                }
                else {
                    TraceHelper.DisplayError(DataManager?.Document?.Form.ToIWindow(), ex, emsg, true);
                }
                //Leere InnerDataSource stellen.
                InnerDataSource = Adapter.CreateSchemaTableFromDataSource();
            }
        }

        /// <summary>
        /// The provider's table title, or an empty string when there is no provider.
        /// </summary>
        protected string ErrorTableTitle {
            get {
                string title = "";
                if (DataProvider != null)
                    title = DataProvider.TableTitle;
                return title;
            }
        }

        #region IExternalResourceDependency

        /// <summary>
        /// The provider's external resources are reported only when the data is not persisted in
        /// the document; otherwise the list is empty.
        /// </summary>
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources() {
            IExternalResourceDependent dep = DataProvider as IExternalResourceDependent;
            if (dep != null && PersistData == false) {
                return dep.GetExternalResources();
            }
            return Enumerable.Empty<IExternalResource>();
        }

        #endregion IExternalResourceDependency

        #region Serialisierung

        /// <summary>
        /// A FilteredViewExpression attribute, if present, restores the preserved filter and turns
        /// on the filtered view before the base class reads the child elements. Documents without a
        /// row-state column get one after reading.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader) {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);

            hlp.SetStatusText(String.Format(Resources.LeseTabelle0, hlp.GetAttribute(XmlNames.Caption, "")));
            PerformanceMonitorAction a = new PerformanceMonitorAction(nameof(ReadXml));
            a.ReportToMonitor = hlp.PerformanceMonitor;
            a.Begin();

            var filter = hlp.GetAttribute(XmlNames.FilteredViewExpression, null);
            if (filter != null) {
                _PreservedFilterExpression = filter;
                PreserveFilter = true;
                UseFilteredView = true;
            }

            hlp.ReadElements(delegate(System.Xml.XmlReader r) {
                base.ReadXml(r);
            });

            if (!Columns.Contains(RowStateColumn.RowStateColumnName))
                Columns.Add(new EMRowStateColumn(this));

            // The action name is set after reading so it uses the caption the base class has just
            // read.
            a.Name = String.Format(Resources.TabelleLese0, Caption);
            a.End();
        }

        /// <summary>
        /// When a filter is preserved and the view is in use, the expression is taken from the live
        /// view if one exists, otherwise the stored one is kept; it is written as an attribute
        /// before the base content.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer) {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
            hlp.SetStatusText(String.Format(Resources.SchreibeTabelle0, Caption));

            if (PreserveFilter && UseFilteredView) {
                if (_FilteredDataSource != null) {
                    _PreservedFilterExpression = _FilteredDataSource.FilterExpression;
                }
                    hlp.WriteAttributeString(XmlNames.FilteredViewExpression, _PreservedFilterExpression);
            }

            hlp.WriteBaseClass(delegate(System.Xml.XmlWriter w) {
                base.WriteXml(w);
            });
        }
        #endregion

        #region IIconProvider Member

        /// <summary>
        /// Chooses one of two cached XAML icons depending on PersistData, drawn at the requested
        /// size and background color.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args) {
            if (PersistData) {
                return BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Tabelle_Importiert_Xaml", TableResources.Tabelle_Importiert_Xaml, args.Size, args.BackColor);
            }
            else {
                return BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Tabelle_Verknuepft_Xaml", TableResources.Tabelle_Verknuepft_Xaml, args.Size, args.BackColor);
            }
        }

        #endregion IIconProvider

        public event EventHandler FilteredViewChanged;

        bool _UseFilteredView;

        /// <summary>
        /// FilteredViewChanged is raised only when the value actually changes.
        /// </summary>
        public bool UseFilteredView {
            get { return _UseFilteredView; }
            set {
                if (_UseFilteredView == value)
                    return;
                _UseFilteredView = value;
                if (FilteredViewChanged != null)
                    FilteredViewChanged(this, EventArgs.Empty);
            }
        }


        public bool PreserveFilter { get; set; }

        string _PreservedFilterExpression { get; set; }


        GridViewDataSource _FilteredDataSource;

        /// <summary>
        /// Creates the filtered view lazily and caches it until InternalResetFilteredView. The new
        /// view copies name and caption, creates EMFilterRow instances, and gets the preserved
        /// filter if one is set; an expression that the view rejects is ignored.
        /// </summary>
        public IDataSource GetFilteredView() {
            if (_FilteredDataSource == null) {
                _FilteredDataSource = new GridViewDataSource(this, true);
                _FilteredDataSource.Name = Name;
                _FilteredDataSource.Caption = Caption;
                _FilteredDataSource.CreateFilterRowFunc = (ds) => new EMFilterRow(Document, ds);

                if (PreserveFilter && !string.IsNullOrEmpty(_PreservedFilterExpression)) {
                    try {
                        _FilteredDataSource.FilterExpression = _PreservedFilterExpression;
                    }
                    catch {
                        //nop
                    }
                }

                //Weniger aufwendig:
                //Jetzt von View aus immer EMX_RowStateChanged_Handler aufrufen.
                _FilteredDataSource.RowStateChanged += EMView.EMX_RowStateChanged_Handler;
            }

            return _FilteredDataSource;
        }

        #region Methoden

        /// <summary>
        /// The field is cleared before the old view is disposed, so the next GetFilteredView builds
        /// a fresh view; the preserved expression is discarded too.
        /// </summary>
        void InternalResetFilteredView() {
            GridViewDataSource ds = _FilteredDataSource;
            _FilteredDataSource = null;
            _PreservedFilterExpression = null;
            if (ds != null)
                ds.Dispose();
        }

        #endregion Methoden
    }
}
