using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Data.Common
{
    /// <summary>
    /// Eine aggregierte Datentabelle aus einer Datenquelle. Eine Spalte kann als Gruppierungsspalte markiert sein, weitere Spalten ebenso.
    /// Spalten, die nicht als Gruppierungsspalte markiert sind, werden automatisch gemäß ihres Datentyps aggregiert. AggregatedColumns
    /// werden aus den Spalten der verwendeten Table erzeugt.
    /// </summary>
    public class AggregatedTable : AggregatedDataSource
    {
        public AggregatedTable()
        {
            // Inner property changes are not mirrored automatically; OnInnerPropertyChanged
            // forwards them itself.
            this.SyncInnerProperties = false;
        }

        /// <summary>
        /// Name der aktuellen Gruppierungsspalte (soweit definiert), sonst <c>null</c>.
        /// </summary>
        public string GroupByColumnName
        {
            get
            {
                foreach (AggregatedColumn ac in Columns)
                {
                    if (ac.GroupByMode == GroupByMode.GroupBy)
                        return ac.Name;
                }

                return null;
            }
        }

        /// <summary>
        /// Index der Gruppierungsspalte.
        /// </summary>
        public int GroupByColumnIndex
        {
            get
            {
                int n = 0;
                foreach (AggregatedColumn ac in Columns)
                {
                    if (ac.GroupByMode == GroupByMode.GroupBy)
                        return n;
                    n++;
                }

                return -1;
            }
        }

        /// <summary>
        /// GroupByMode values are reinterpreted as AggregationMode; -1 is mapped to the Ignore
        /// value so every column yields a valid mode.
        /// </summary>
        public ReadOnlyCollection<AggregationMode> AggregationModes
        {
            get
            {
                return new ReadOnlyCollection<AggregationMode>(
                    this.Columns.Where(_c => _c is AggregatedColumn).Select(_c => (int)((AggregatedColumn)_c).GroupByMode).Select(_gbm => _gbm == -1 ? (AggregationMode)(int)GroupByMode.Ignore : (AggregationMode)_gbm).ToList()
                    );
            }
        }

        /// <summary>
        /// False when no grouping column exists or no inner list is attached, so Find is only
        /// reached with both present.
        /// </summary>
        public bool ContainsKey(object obj)
        {
            if (this.GroupByColumnName == null)
                return false;

            if (this.InnerTypedList == null)
                return false;

            int n = Find(this.GroupByColumnName, typeof(LTKeyComparerIndex), obj);

            return n >= 0;
        }

        public string GetFirstOuterColumnName(string innerColumnName)
        {
            foreach (Column c in Columns)
            {
                if (c.InnerColumnName == innerColumnName)
                    return c.Name;
            }
            return null;
        }

        public AggregatedColumn AddColumn(string innerColumnName, AggregationMode am)
        {
            return AddColumn(innerColumnName, innerColumnName, (GroupByMode)am);
        }

        public AggregatedColumn AddColumn(string innerColumnName, GroupByMode gm)
        {
            return AddColumn(innerColumnName, innerColumnName, gm);
        }

        /// <summary>
        /// Hilfsmethode für die Erstellung / Einfügung neuer AggregatedColumns.
        /// </summary>
        private AggregatedColumn CreateColumn(string innerColumnName, string outerColumnName, GroupByMode gm)
        {

            // Without an inner data source the column is created with a null inner column and
            // keeps its outer name as caption.
            var innerTab = this.InnerDataSource?.ToDataSource();
            Column innerColumn = innerTab?.Columns[innerColumnName];

            var result = new AggregatedColumn(innerColumn, gm);

            // Outer names are made unique, so adding the same inner column twice gives two
            // distinct column names.
            UniqueColumnNaming.SelectUniqueName(result, outerColumnName, this.Columns);

            if (result.InnerColumn != null)
                result.Caption = result.InnerColumnCaption;

            return result;
        }

        public AggregatedColumn AddColumn(string innerColumnName, string outerColumnName, GroupByMode gm)
        {
            var result = this.CreateColumn(innerColumnName, outerColumnName, gm);

            this.Columns.Add(result);

            return result;
        }

        /// <summary>
        /// Spalte mit Spaltenindex einfügen
        /// </summary>
        /// <param name="insertAt">Index der einzufügenden Spalte</param>
        /// <param name="innerColumnName">InnerColumnName off the DataColumn</param>
        /// <param name="outerColumnName">Column Name von die DataColumn</param>
        /// <param name="gm">GroupByMode of this DataColumn</param>
        public AggregatedColumn InsertColumn(int insertAt, string innerColumnName, string outerColumnName, GroupByMode gm)
        {
            var result = this.CreateColumn(innerColumnName, outerColumnName, gm);
            //füge Spalte an übergebener Stelle ein
            this.Columns.InsertAt(insertAt, result);

            return result;
        }


        #region Functions afer DataTable for Indexing
        /// <summary>
        /// Caches the last searched key value.
        /// </summary>
        private object m_lastSearchedKey;

        /// <summary>
        /// Caches the last found index value.
        /// </summary>
        private int m_nLastFoundRowIndex = System.Int32.MinValue;

        /// <summary>
        /// Invalidates the cached search results.
        /// </summary>
        protected void InvalidateCachedResults()
        {
            this.m_lastSearchedKey = null;
            this.m_nLastFoundRowIndex = System.Int32.MinValue;
        }


        /// <summary>
        /// Any change in the inner list can move or remove groups, so the cached lookup must be
        /// dropped.
        /// </summary>
        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            base.OnInnerListChanged(sender, e);

            this.InvalidateCachedResults();
        }

        /// <summary>
        /// Findet die Zeile mit dem angegebenen Gruppierungsschlüssel.
        /// </summary>
        /// <param name="key">Wert der Gruppierungsspalte in der Zeile, die gefunden werden soll.</param>
        /// <returns>Index der Zeile, -1 bei keinem Treffer.</returns>
        public int Find(object key)
        {
            // Repeated lookups of the same key are served from the cache, including a cached miss
            // (-1).
            if (object.Equals(key, this.m_lastSearchedKey) && this.m_nLastFoundRowIndex != System.Int32.MinValue)
                return this.m_nLastFoundRowIndex;
            this.m_nLastFoundRowIndex = this.Find(this.GroupByColumnName, typeof(LTKeyComparerIndex), key);
            this.m_lastSearchedKey = key;
            return this.m_nLastFoundRowIndex;
        }

        /// <summary>
        /// Zugriff auf einen Wert nach Angabe des Gruppierungsschlüssel und Spaltenindex.
        /// </summary>
        /// <param name="key">Gruppierungsschlüssel der Zeile</param>
        /// <param name="c">Spaltenindex</param>
        /// <returns>Wert der entsprechenden Zeile und der entsprechenden Spalte.</returns>
        public object GetValueByKey(object key, int c)
        {
            // Missing keys yield DBNull rather than an exception; c is not range-checked.
            int r = Find(key);
            if (r < 0)
                return System.DBNull.Value;

            PropertyDescriptor pd = this.Columns[c].PropertyDescriptor;
            object it = this[r];

            return pd.GetValue(it);
        }



        #endregion

        /// <summary>
        /// Setzt bei allen (AggregatedColumn-) Spalten, deren AggregationMode nicht zum Datentyp der inneren Spalte passt, den Modus auf Ignore.
        /// </summary>
        /// <returns><c>true</c>, wenn mindestens ein Modus geändert wurde.</returns>
        public bool FixAgrregationModes()
        {
            // Only non-grouping AggregatedColumns are checked; a mode unusable for the inner
            // column type is reset to Ignore.
            if (InnerDataSource == null || Columns == null)
                return false;

            bool result = false;
            for (int i = 0; i < Columns.Count; i++)
            {
                AggregatedColumn ac = Columns[i] as AggregatedColumn;
                if (ac != null && ac.GroupByMode != GroupByMode.GroupBy)
                {
                    AggregationMode ma = (AggregationMode)ac.GroupByMode;
                    IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(ma);
                    if (!am.CanUseFor(ac.InnerColumnType))
                    {
                        ac.GroupByMode = GroupByMode.Ignore;
                        result = true;
                    }
                }
            }
            return result;
        }

        int m_nInInnerPropertyChanged = 0;

        protected override void OnInnerPropertyChanged(object sender, ListChangedEventArgs e)
        {
            base.OnInnerPropertyChanged(sender, e);

            // Guards against re-entry, since ApplyColumnSettings and FireListChanged can raise
            // further inner property changes.
            if (this.m_nInInnerPropertyChanged > 0)
                return;

            this.m_nInInnerPropertyChanged++;

            try
            {
                // Column settings are reapplied for every outer column built from the changed
                // inner property; ToArray protects against Columns changing during the loop.
                if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged && e.PropertyDescriptor != null)
                {
                    foreach (var c in Columns.ToArray())
                    {
                        if (c.InnerColumnName == e.PropertyDescriptor.Name)
                            ApplyColumnSettings(c as AggregatedColumn);
                    }
                }

                // Because automatic syncing is off, the change is passed on to listeners by hand.
                if (!base.SyncInnerProperties && e.PropertyDescriptor != null)
                {
                    FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, e.PropertyDescriptor));
                }
            }
            finally
            {
                this.m_nInInnerPropertyChanged--;
            }
        }
    }
}
