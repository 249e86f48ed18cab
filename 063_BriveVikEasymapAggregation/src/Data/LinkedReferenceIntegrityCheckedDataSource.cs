/*
 * Presents a base table's links between a "from" reference column and a "to" reference column as a
 * read-only grouped view, with one row per from key. Changing the base table, either column name,
 * the key sets or the multi-assignment flag calls Create. Create rebuilds a view pipeline and
 * swaps it in. The pipeline takes the table rows with both references set, optionally
 * de-duplicates them, inner-joins them to the from keys, optionally left-joins the to keys, then
 * groups into two aggregated columns sorted by the first. While m_nCreateSuspended is above zero,
 * Create only counts skipped calls in m_nCreateSkipped. The constructor, batch updates,
 * RunIntegrity and ReadXml raise that counter and rebuild once when they release it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Providers;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.References.Integrity;
using BriveVik.Maps.Providers;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.SpecialItems;

namespace BriveVik.Easymap.Aggregation.Data
{
    [HideNode]
    public class LinkedReferenceIntegrityCheckedDataSource :
        EMDependentDataSource,IAggregationStructuralDataSource,IReferenceIntegrityControllingDataSource
    {
        /// <summary>
        /// Source table; its setter moves the ListChanged subscription from the old table to the
        /// new one.
        /// </summary>
        ILTComponent m_baseTable;
        /// <summary>
        /// Set when the base table reports a Reset and cleared by OnInnerListReset, which forwards
        /// inner resets only while it is set.
        /// </summary>
        bool m_bBaseListReset;

        /// <summary>
        /// Keys that define the output groups; while null, Create builds nothing.
        /// </summary>
        IEnumerable<object> m_fromKeys;
        string m_referenceFromColumn;
        /// <summary>
        /// Optional keys for the second, left join; null leaves that join out.
        /// </summary>
        IEnumerable<object> m_toKeys;
        string m_referenceToColumn;
        bool m_useMehrfachzuordnung;
        /// <summary>
        /// Suspension depth; Create returns early whenever it is above zero.
        /// </summary>
        int m_nCreateSuspended;
        /// <summary>
        /// Number of Create calls skipped while suspended; a nonzero value on release triggers one
        /// rebuild, and a finished Create resets it to 0.
        /// </summary>
        int m_nCreateSkipped;

        public LinkedReferenceIntegrityCheckedDataSource()
        {
        }
        #region Construct


        public LinkedReferenceIntegrityCheckedDataSource(DataSource basedOnDataSource,
            string referenceFromColumn,
            string referenceToColumn,
            IEnumerable<string> columnFilter)
        {

            // Raised first so each setter below only records a skipped Create. The BaseTable
            // setter cannot derive FromKeys yet because ReferenceFromColumn is still null; the
            // ReferenceFromColumn setter derives it.
            m_nCreateSuspended++;
            if (basedOnDataSource == null)
                throw new ArgumentNullException();
            BaseTable = basedOnDataSource;
            ColumnFilter = columnFilter;
            if (referenceFromColumn == null)
                throw new ArgumentNullException();
            ReferenceFromColumn = referenceFromColumn;

            if (referenceToColumn == null)
                throw new ArgumentNullException();
            ReferenceToColumn = referenceToColumn;

            m_nCreateSuspended--;
            // Single real build, possible only because ReferenceFromColumn's setter filled
            // FromKeys from the table column.
            Create();
        }
        public IEnumerable<string> ColumnFilter { get; set; }

        #endregion

        public ILTComponent BaseTable {
            get { return m_baseTable; }
            set {
                // The handler is detached from the old table so that its resets no longer set
                // m_bBaseListReset.
                IBindingList old = m_baseTable as IBindingList;
                if (old != null)
                    old.ListChanged -= baseTable_ListChanged;

                m_baseTable = value;

                var l = m_baseTable as IBindingList;
                if (l != null)
                    l.ListChanged += baseTable_ListChanged;

                // Derives FromKeys only when it is still null, so replacing the table keeps keys
                // set earlier.
                SetDefaultBaseKeys();
                Create();
            }
        }
        void baseTable_ListChanged(object sender, ListChangedEventArgs e)
        {

            // Resets raised while a batch update is being committed are not recorded.
            if (ComittingDataBatchUpdate)
                return;

            if (e.ListChangedType == ListChangedType.Reset)
                m_bBaseListReset = true;
        }
        protected override void OnInnerListReset(object sender, ListChangedEventArgs e)
        {
            // Inner list resets caused by rebuilding the view are swallowed unless the base table
            // itself was reset since the last forwarded one.
            if (!m_bBaseListReset)
                return;

            m_bBaseListReset = false;
            base.OnInnerListReset(sender, e);
        }

        protected override void ThrowIfDataBatchUpdateRunning(object dataSource)
        {
        }

        protected override void InternalBeginDataBatchUpdate()
        {
            OnBeginDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginDataBatchUpdate));
            // Paired with the decrement in InternalEndDataBatchUpdate; any Create requested during
            // the batch is counted as skipped instead of run.
            m_nCreateSuspended++;
        }
        protected override void InternalEndDataBatchUpdate()
        {
            m_nCreateSuspended--;

            // Rebuilds once, only after the batch has ended and at least one Create was skipped.
            if (!DataBatchUpdateRunning && m_nCreateSkipped > 0)
                Create();

            OnEndDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.EndDataBatchUpdate));
        }
        protected override void OnCommitDataBatchUpdate()
        {
            base.OnCommitDataBatchUpdate();

            // Same rule after a commit; if the rebuild throws, it is queued on the Deferrer and
            // retried later instead of propagating.
            if (!DataBatchUpdateRunning && m_nCreateSkipped > 0)
            {
                try
                {
                    Create();
                }
                catch
                {
                    // falls jetzt eine Exception auftritt, legen wir den Vorgang in die Verzögerungswarteschlange
                    // und versuchen ihn später noch einmal ...
                    Deferrer.EnqueueDeferredAction(Create);
                }
            }
        }

        #region FromKeys, ToKeys
        /// <summary>
        /// Order-insensitive comparison: both sequences are sorted with LTGeneralKeyComparer and
        /// compared pairwise. {2,1} equals {1,2}, but {1,1,2} differs from {1,2} because duplicates
        /// count. Two nulls or the same reference are equal; exactly one null is not.
        /// </summary>
        bool EnumEquals(IEnumerable<object> e1, IEnumerable<object> e2)
        {
            if (e1 == e2)
                return true;

            if (e1 == null || e2 == null)
                return false;

            var en1 = e1.OrderBy(w => w, LTGeneralKeyComparer.Instance).GetEnumerator();
            var en2 = e2.OrderBy(w => w, LTGeneralKeyComparer.Instance).GetEnumerator();

            while (en1.MoveNext())
            {
                if (!en2.MoveNext())
                    return false;
                if (!LTGeneralKeyComparer.Instance.Equals(en1.Current, en2.Current))
                    return false;
            }

            if (en2.MoveNext())
                return false;

            return true;
        }

        public IEnumerable<object> FromKeys {
            get { return m_fromKeys; }
            set {
                // An equal key set skips the rebuild.
                if (EnumEquals(m_fromKeys, value))
                    return;

                m_fromKeys = value;
                Create();
            }
        }
        public string ReferenceFromColumn {
            get { return m_referenceFromColumn; }
            set {
                // There is no equality check here, so every assignment rebuilds; it also derives
                // FromKeys from the new column if none are set.
                m_referenceFromColumn = value;
                SetDefaultBaseKeys();
                Create();
            }
        }

        public IEnumerable<object> ToKeys {
            get { return m_toKeys; }
            set {
                if (EnumEquals(m_toKeys, value))
                    return;

                m_toKeys = value;
                Create();
            }
        }
        public string ReferenceToColumn {
            get { return m_referenceToColumn; }
            set {
                m_referenceToColumn = value;
                Create();
            }
        }
        public bool UseMultiAssignment {
            get { return m_useMehrfachzuordnung; }
            set {
                if (m_useMehrfachzuordnung == value)
                    return;
                m_useMehrfachzuordnung = value;
                Create();
            }
        }

        #endregion
        /// <summary>
        /// Fills FromKeys with every value of the from column, duplicates and nulls included;
        /// Create later de-duplicates them. It throws NotImplementedException when the base table
        /// is not a DataSource.
        /// </summary>
        void SetDefaultBaseKeys()
        {
            if (FromKeys != null)
                return;

            if (BaseTable == null)
                return;

            if (ReferenceFromColumn == null)
                return;

            var tab = BaseTable as DataSource;

            if (tab == null)
                throw new NotImplementedException();

            // Assigning through the property triggers Create, which is only counted while
            // suspended.
            FromKeys = ((DataSourceBase)tab).Columns[ReferenceFromColumn].ToArray();
        }

        void TraceCount(IViewItem vi, string viName)
        {
        }

        /// <summary>
        /// Approximate count: pairs are compared by combined hash, so distinct pairs whose hashes
        /// collide also count as duplicates. Rows with a null key value are skipped.
        /// </summary>
        int GetDuplicateReferenceCount()
        {
            var tab = BaseTable as DataSource;

            if (tab == null)
                throw new NotImplementedException();

            var cdvFrom = tab.Columns[ReferenceFromColumn].PropertyDescriptor;
            var cdvTo = tab.Columns[ReferenceToColumn].PropertyDescriptor;

            HashSet<int> keys = new HashSet<int>();
            int duplicatesFound = 0;

            foreach (var r in tab.Rows)
            {
                var fromValue = cdvFrom.GetValue(r);
                var toValue = cdvTo.GetValue(r);
                if (fromValue == null || toValue == null)
                    continue;
                // The shift binds tighter than XOR, so this is from ^ (to << 2); for hashes 5 and
                // 3 that gives 5 ^ 12 = 9.
                int comboKey = fromValue.GetHashCode() ^ toValue.GetHashCode() << 2;

                // The first occurrence is stored and each repeat counts once, so three identical
                // pairs count 2.
                if (keys.Contains(comboKey))
                    ++duplicatesFound;
                else
                    keys.Add(comboKey);
            }

            return duplicatesFound;
        }

        void Create()
        {

            // Silently does nothing until table, both column names and FromKeys exist; such calls
            // are not counted as skipped.
            if (BaseTable == null || ReferenceFromColumn == null || ReferenceToColumn == null)
                return;
            if (FromKeys == null)
                return;

            if (m_nCreateSuspended > 0)
            {
                ++m_nCreateSkipped;
                return;
            }

            var tab = BaseTable as DataSource;

            if (tab == null)
                throw new NotImplementedException();

            // The new view is built completely before it replaces the current one.
            var sNew = new LinkedReferenceIntegrityCheckedDataSourceInnerView();

            // Distinct ensures each from key contributes at most one left-side row to the join.
            var siFromKeys = new EnumBasedViewItem(FromKeys) { View = sNew, Distinct = true };
            TraceCount(siFromKeys, "siFromKeys");

            var siTabelle = new SourceItem(BaseTable) { View = sNew };
            sNew.DataSources = new ILTComponent[] { BaseTable };
            TraceCount(siTabelle, "siTabelle");

            // Falls in der Datenquelle umfangreiche Filterungen konfiguriert sind, dann führen die
            // Datensätze, die nur ausgefilterte Zuordnungen enthalten zu einer verzerrten Gruppierungsverteilung.
            IViewItem viTabelle = siTabelle;
            // Keeps only the two reference columns and removes rows where either is null.
            var siAndViFilter = new SelectAndFilterItem(viTabelle);
            siAndViFilter.View = sNew;
            siAndViFilter.SelectedColumns = new[] { ReferenceFromColumn, ReferenceToColumn };
            siAndViFilter.FilterExpression = string.Format("!IsNull([{0}]) and !IsNull([{1}])", ReferenceFromColumn, ReferenceToColumn);
            viTabelle = siAndViFilter;

            // Integer threshold of a tenth of the rows: with 1000 rows, more than 100 duplicate
            // pairs enable de-duplication. Under 10 rows the threshold is 0, so any duplicate
            // does.
            bool useDistinct = GetDuplicateReferenceCount() > (((DataSourceBase)tab).Rows.Count) / 10;

            if (useDistinct)
            {
                var viComputedDistinctItems = new DistinctViewItem(viTabelle);
                viComputedDistinctItems.View = sNew;
                viComputedDistinctItems.DistinctColumns = new List<string> { ReferenceFromColumn, ReferenceToColumn };

                TraceCount(viComputedDistinctItems, "viDistinctTabelle");
                viTabelle = viComputedDistinctItems;
            }


            // Inner join: from keys without rows and rows whose from value is not a key both drop
            // out.
            var viJoinFromKeys = new JoinViewItem(siFromKeys, viTabelle, typeof(LTKeyComparerIndex)) { View = sNew };
            viJoinFromKeys.LeftKeyColumnName = siFromKeys.ColumnName;
            viJoinFromKeys.RightKeyColumnName = ReferenceFromColumn;
            viJoinFromKeys.JoinMode = JoinMode.Inner;
            TraceCount(viJoinFromKeys, "viJoinFromKeys");

            IViewItem viTop = viJoinFromKeys;
            if (ToKeys != null)
            {
                var siToKeys = new EnumBasedViewItem(ToKeys) { View = sNew };

                var viJoinToKeys = new JoinViewItem(siToKeys, viJoinFromKeys, typeof(LTKeyComparerIndex)) { View = sNew };
                viJoinToKeys.LeftKeyColumnName = siToKeys.ColumnName;
                // The to column is addressed with the "R." prefix as the right side's column in
                // the first join's output.
                viJoinToKeys.RightKeyColumnName = "R." + ReferenceToColumn;
                // Left mode keeps every to key, including keys with no matching row.
                viJoinToKeys.JoinMode = JoinMode.Left;

                TraceCount(viJoinToKeys, "viJoinToKeys");
                viTop = viJoinToKeys;
            }

            // The grouping item wraps the top of the pipeline; Reset runs before its data sources
            // are read.
            AggDataSourceViewItem viGrouped = new AggDataSourceViewItem(viTop);
            sNew.ViewItem = viGrouped;
            viGrouped.Reset();


            var dsTopViewItem = viGrouped.SourceItem.GetIDataSource();
            var dsAggregated = viGrouped.GetIDataSource();
            // Cleared so the aggregated source holds only the two columns appended below.
            dsAggregated.Columns.Clear();

            // The from column is aggregated from the top-view column that traces back to the key
            // list's single column.
            var colInnermostColumn = siFromKeys.GetIDataSource().Columns[0];
            AppendAggregatedColumn(dsAggregated, dsTopViewItem, colInnermostColumn, siFromKeys,
                GroupByMode.IntelligentDescending,
                ReferenceFromColumn);

            var colInnermostColumn2 = siTabelle.GetIDataSource().Columns[m_referenceToColumn];
            // Without multi-assignment the to column is grouped with GroupByMode.First; with it,
            // the same mode as the from column is used.
            var gm = UseMultiAssignment ? GroupByMode.IntelligentDescending : GroupByMode.First;
            AppendAggregatedColumn(dsAggregated, dsTopViewItem, colInnermostColumn2, siTabelle,

                gm,
                ReferenceToColumn);

            ((IBindingList)dsAggregated).ApplySort(((ITypedList)dsAggregated).GetItemProperties(null)[0], ListSortDirection.Ascending);

            TraceCount(viGrouped, "viTop");

            // Die aktuellen Spalten sichern
            var calcCols = SaveCalculatedColumns();

            // The inner list's batch state is captured here and compared after the swap.
            var src = InnerList as IDataSource;

            bool comittingDataBatchUpdate = src != null && src.DataBatchUpdateRunning;

            // Suspension blocks re-entrant Create calls and disabled events hide intermediate
            // states during the swap; the finally block restores both even when a step throws.
            m_nCreateSuspended++;
            DisableEvents();
            try
            {
                // Detaches first, so columns are regenerated from the aggregated source, then adds
                // the row index column, then attaches the new view.
                SetDataSource(null);
                AutoGenerateColumns(dsAggregated);
                AppendRowIndexColumn();

                SetDataSource(sNew);
                ResetColumns();
                ReadOnly = true;

                // Calculated columns saved before the swap are re-added unless a column with the
                // same name now exists.
                RestoreCalculatedColumns(calcCols);
            }
            finally
            {
                EnableEvents();
                m_nCreateSuspended--;
            }
            Reset();
            // Also discards any Create calls counted during the swap itself.
            m_nCreateSkipped = 0;

            var comittingDataBatchUpdateNow = src != null && src.DataBatchUpdateRunning;

            // Asserts if the inner list's batch-update state differs before and after the rebuild.
            if (comittingDataBatchUpdate != comittingDataBatchUpdateNow)
                TraceHelper.Assert("47658954: Beim Update der Datenquelle ist die Referenzzählung " +
                              "des DataBatchUpdate - Modus durcheinandergeraten.", false);

            if (tab != null)
                Caption = string.Format("Distriktdaten: {0} ({1})",
                    tab.Caption,
                    "eindeutige Datensätze");
        }
        public override object InnerDataSource {
            get { return base.InnerDataSource; }
            protected set {
                // When a new view replaces the old one, the old one is reset and disposed, so each
                // rebuild releases the previous pipeline.
                var oldView = base.InnerDataSource as IView;
                base.InnerDataSource = value;
                if (base.InnerDataSource != oldView)
                {
                    if (oldView != null)
                    {
                        oldView.Reset();
                        oldView.Dispose();
                    }
                }
            }
        }
        private void AppendRowIndexColumn()
        {
            // The name check keeps repeated rebuilds from adding a second row index column.
            if (!Columns.Contains("__RowIndex"))
                Columns.Add(new RowIndexColumn());
        }
        static Column GetAllerinnersteColumn(Column c)
        {
            // The loop body runs at least once, so even a non-aggregated column is replaced by its
            // InnerMostColumn.
            do { c = c.InnerMostColumn; }
            while (c is AggregatedColumn);

            return c;
        }
        static Column GetColumnForInnermostColumn(IEnumerable<Column> cols, Column cInnermost)
        {
            // Returns the first column whose unwrapped origin is the same instance, or null.
            return cols.Where(c => GetAllerinnersteColumn(c) == cInnermost).FirstOrDefault();
        }
        private Column AppendAggregatedColumn(IDataSource dsAppendTo, IDataSource dsTopViewItem,
             Column cInnermost, SourceItem siBasedOn, GroupByMode gm,
            string newColumnName)
        {

            var cTopViewItem = GetColumnForInnermostColumn(dsTopViewItem.Columns, cInnermost);
            // A missing match means the pipeline lost that column, so the build fails here.
            if (cTopViewItem == null)
                throw new Exception("Keine passende innere Spalte gefunden");

            var c = new AggregatedColumn(cTopViewItem, gm);

            c.HasIdentity = true;
            c.HasSettings = true;
            c.Name = newColumnName;
            dsAppendTo.Columns.Add(c);

            // The converter and editor are copied from the origin column, so values display and
            // edit as in the base data.
            c.TypeConverter = cInnermost.TypeConverter;
            c.TypeEditor = cInnermost.TypeEditor;

            return c;
        }

        private List<Column> SaveCalculatedColumns()
        {
            // Only calculated columns are kept; all others are regenerated from the aggregated
            // source.
            return Columns.Where(ds => ds is CalculatedColumn).ToList();
        }
        private void RestoreCalculatedColumns(List<Column> calcCols)
        {
            foreach (var c in calcCols)
            {
                if (!Columns.Contains(c.Name))
                    Columns.Add(c);
            }
        }

        void IReferenceIntegrityControllingDataSource.RunIntegrity(DataSourceReferenceIntegrity refInt)
        {
            // Suspension makes the key and flag assignments below cause at most one rebuild, in
            // the finally block.
            m_nCreateSuspended++;
            try
            {
                UseMultiAssignment = refInt.Struktur.Reference.UseMultiAssignment;
                // From keys are the base layer's element keys.
                FromKeys = refInt.Struktur.BaseLayer.Elements.Cast<ILayerElement>().Select(e => e.Key).ToArray();

                // With automatic synchronization the to keys are cleared, which leaves the second
                // join out.
                if (refInt.Struktur.AutoSynchronizeReference)
                    ToKeys = null;
                else
                    ToKeys = refInt.Struktur.Elements.Cast<ILayerElement>().Select(e => e.Key).ToArray();
            }
            finally
            {
                --m_nCreateSuspended;
                // Rebuilds only if some assignment actually changed a value; under an outer
                // suspension it is only counted again.
                if (m_nCreateSkipped > 0)
                    Create();
            }
        }
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            m_nCreateSuspended++;
            try
            {
                // Each attribute falls back to the current value when absent; one Create runs
                // after the base elements are read.
                ReferenceFromColumn = helper.GetAttribute("ReferenceFromColumn", ReferenceFromColumn);
                ReferenceToColumn = helper.GetAttribute("ReferenceToColumn", ReferenceToColumn);
                UseMultiAssignment = helper.GetAttribute("UseMultiAssignment", UseMultiAssignment);

                helper.ReadElements(base.ReadXml);
            }
            finally
            {
                m_nCreateSuspended--;
                Create();
            }
        }
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Only these three settings are written; the key sets are not, and FromKeys is derived
            // again from the column after reading.
            helper.WriteAttributeString("ReferenceFromColumn", ReferenceFromColumn);
            helper.WriteAttributeString("ReferenceToColumn", ReferenceToColumn);
            helper.WriteAttributeString("UseMultiAssignment", UseMultiAssignment);

            helper.WriteBaseClass(base.WriteXml);
        }
    }
}
