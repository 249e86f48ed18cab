/*
 * Exposes a shapefile's attribute table through the BaseITableImplementation table interface,
 * reading cell values on demand from the ShapeFile of a ShpLogicalLayer. The indexer serializes
 * all reads behind one lock and caches whole columns in weakly referenced entries, so repeated
 * reads from a column reuse one fetched array until the garbage collector reclaims it.
 * FDTDataTableBoundList wraps the table as a bound list and adds lookup by feature key through the
 * layer's key-to-index mapping.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using BriveVik.Common.Abstract.Data;
using BriveVik.Common.Data;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Data.AbstractTables;
using BriveVik.Data.List;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Data;
using BriveVik.Maps.Providers.SHP.Data;

#endregion

namespace BriveVik.Maps.Providers.SHP.Data {
    /// <summary>
    /// Klasse die SHP Datei <see cref="ShpLogicalLayer.ShapeFile.DataTable"/>
    /// mit BriveVik.Data.ITable verbindet.
    /// </summary>
    internal class FeatureTableWrapper : BaseITableImplementation {
        #region Overrrides of BaseITableImplementation

        private ShapeFile m_sf;
        private ShpLogicalLayer m_logLayer;
        private FeatureDataTable m_dt;

        /// <summary>
        /// Runs once before the type is first used and copies the global setting into a static
        /// FeatureDataTable flag, so it affects every FeatureDataTable in the process, not only
        /// this wrapper's.
        /// </summary>
        static FeatureTableWrapper() {
            FeatureDataTable.ConvertAllNumericTypesToDouble =
                GlobalGisSettings.ConvertAllNumericTypesToDouble;
        }

        /// <summary>
        /// -1 means no row has been read yet.
        /// </summary>
        private int m_nLastRow = -1;
        private FeatureDataRow m_lastFetchedRow;
        private CompleteFetchedColumn m_lastUsedCol;
        /// <summary>
        /// Lock object that serializes every indexer read, including the shared column cache.
        /// </summary>
        private object m_retrDataMonitor = new object();

        /// <summary>
        /// Maps a column index to the row most recently requested from that column by the indexer.
        /// </summary>
        private Dictionary<int, int> m_lastRowFetchedForColumn = new Dictionary<int, int>();
        /// <summary>
        /// Weak references let cached columns be reclaimed under memory pressure; dead entries are
        /// pruned before each lookup.
        /// </summary>
        private List<WeakReference> m_prefetchedCols = new List<WeakReference>();

        public FeatureTableWrapper(ShpLogicalLayer sll) {
            m_logLayer = sll;
            m_sf = sll.ShapeFile;
            m_dt = m_sf.DataTable;

            // Makes the indexer return null instead of DBNull.Value for empty cells.
            ConvertDBNull = true;
        }

        #endregion


        #region ITable

        public override DataColumnCollection Columns {
            get { return m_dt.Columns; }
        }

        public override PropertyCollection ExtendedProperties {
            get { 
                    // Builds a fresh empty collection on every call, so anything added to it is
                    // not kept.
                    return (new System.Data.DataTable()).ExtendedProperties;
        }
        }

        public override int GetRowHash(int r)
        {
            // Fetches the feature row again on every call and hashes that object.
            return m_sf.GetFeatureData((uint)r).GetHashCode();
        }

        public override DataColumn[] PrimaryKey {
            get {
                // Yields a one-column key when the layer's key column name is present, otherwise
                // an empty array meaning no key.
                if (Columns.Contains(FeatureKeyColumn))
                    return new[] { Columns[FeatureKeyColumn] };
                return new DataColumn[] { };
            }
        }

        public override int RowCount {
            get { return (int)m_sf.GetFeatureCount(); }
        }

        public override string TableName {
            get { return m_sf.Filename; }
        }

        private void ClearAbandonedPrefetchedRows() {
            // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
            for (int i = m_prefetchedCols.Count - 1; i >= 0; i--) {
                if (!m_prefetchedCols[i].IsAlive) {
                    m_prefetchedCols.RemoveAt(i);
                }
            }
        }

        public override object this[int r, int c] {
            get {
                try {
                    // Waits at most 10000 ms for the lock; a timeout is caught below and the
                    // indexer returns null.
                    if (!Monitor.TryEnter(m_retrDataMonitor, 10000))
                        throw new TimeoutException(
                            "FeatureTableWrapper.Indexer: Couln't enter Data retrival block within 10000 secs");
                    try {
                        ClearAbandonedPrefetchedRows();
                        object[] data = null;
                        bool bNeedPrefetch = true;
                        // If several live entries share index c, the last one wins; m_lastUsedCol
                        // ends on the last live entry scanned.
                        for (int i = 0; i < m_prefetchedCols.Count; i++) {
                            var col =
                                (CompleteFetchedColumn)m_prefetchedCols[i].Target;
                            if (col != null) {
                                if (col.Index == c)
                                    data = col.Data;
                                m_lastUsedCol = col;
                            }
                        }
                        
                        
                        // On a miss the entire column c is loaded with one GetData call;
                        // m_lastUsedCol holds it strongly, so reading rows 0 to 999 of one column
                        // costs a single fetch.
                        if (data == null) {
                            if (bNeedPrefetch) {
                                var comCol = new CompleteFetchedColumn();
                                comCol.Index = c;
                                comCol.Data = m_sf.GetData((uint)c);
                                m_prefetchedCols.Add(new WeakReference(comCol));
                                data = comCol.Data;
                                m_lastUsedCol = comCol;
                            }
                        }

                        m_lastRowFetchedForColumn[c] = r;

                        // When a whole column is cached, DBNull is turned into null as on the
                        // per-row path below.
                        if (data != null)
                            return (data[r] is DBNull && ConvertDBNull) ? null : data[r];
                        // Reached only when GetData returned no array.
                        FeatureDataRow fdr = null;
                        if (m_lastFetchedRow != null && m_nLastRow == r) {
                            fdr = m_lastFetchedRow;
                        } else {
                            fdr = m_sf.GetFeatureData((uint)r);
                        }
                            m_nLastRow = r;
                        if (fdr[c] is DBNull && ConvertDBNull)
                            return null;
                        return fdr[c];
                    }
                    finally {
                        // Runs only after TryEnter succeeded, because the timeout is thrown before
                        // this try block.
                        Monitor.Exit(m_retrDataMonitor);
                    }
                }
                catch (Exception err) {
                    // Every failure, including a timeout or a bad index, is logged and yields
                    // null, the same as an empty cell.
                    TraceHelper.TraceError(err, true);
                    return null;
                }
            }
        }

        public string FeatureKeyColumn {
            // Name of the column at the layer's KeyColumnIndex.
            get { return Columns[m_logLayer.KeyColumnIndex].ColumnName; }
        }

        public uint KeyToIndex(object key) {
            return m_logLayer.KeyToIndex(key);
        }

        FDTDataTableBoundList m_list;
        public override IList GetList() {
            // Created on first request and reused afterwards.
            if (m_list == null)
                m_list = new FDTDataTableBoundList(this);
            return m_list;
        }



        #endregion

        /// <summary>
        /// One cached column: its index and all its values, addressed by row number.
        /// </summary>
        class CompleteFetchedColumn {
            public int Index;
            public object[] Data;
        }
    }

    /// <summary>
    /// Bound list over the wrapper that adds lookup by key and reports the key column name.
    /// </summary>
    internal class FDTDataTableBoundList : DataTableBoundList, IKeyList, IKeyInformation {
        private FeatureTableWrapper m_ftable;

        public FDTDataTableBoundList(FeatureTableWrapper fTable)
            : base(fTable) {
            m_ftable = fTable;
        }

        /// <summary>
        /// Will return NULL if <code>key</code> is not found.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(object key) {
            try {
                var ndx = m_ftable.KeyToIndex(key);
                // uint.MaxValue signals that no feature has this key.
                if (ndx == uint.MaxValue)
                    return null;
                return base[(int)ndx];
            }
            catch {
                // Any exception is treated like a missing key.
                return null;
            }
        }

        public string KeyColumnName {
            get { return m_ftable.FeatureKeyColumn; }
        }
    }
}
