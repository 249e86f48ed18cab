using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;

namespace BriveVik.Maps.Providers.Data.Indices
{
    /// <summary>
    /// Stellt einen Spatial Index für eine Sicht-Datenquelle bereit.
    /// </summary>
    public class ViewDataSpatialIndex : ISimpleIndex
    {
        /// <summary>
        /// Delegat zur Umrechung eines Zeilenindex einer inneren Datenquelle in einen Zeilenindex der äußeren Datenquelle.
        /// </summary>
        public Func<int, int> InnerRowIndexToOuterRowIndex { get; set; }

        /// <summary>
        /// Searches are delegated to this index, and its row indices are mapped to outer rows.
        /// </summary>
        public ISimpleIndex InnerIndex { get; set; }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataSource">Äußere Datenquelle.</param>
        /// <param name="innerIndex">Innere Datenquelle.</param>
        /// <param name="innerRowIndexToOuterRowIndex">Delegat zur Umrechung eines Zeilenindex einer inneren Datenquelle in einen Zeilenindex der äußeren Datenquelle.</param>
        public ViewDataSpatialIndex(string name, DataSourceBase dataSource, ISimpleIndex innerIndex, Func<int, int> innerRowIndexToOuterRowIndex)
        {
            Name = name;
            DataSource = dataSource;
            InnerIndex = innerIndex;
            InnerRowIndexToOuterRowIndex = innerRowIndexToOuterRowIndex;
        }

        /// <summary>
        /// Gibt alle Datensätze mit dem zugehörigen Schlüsselwert an.
        /// </summary>
        public GroupingElement GetAll(object key)
        {
            GroupingElement geInner = InnerIndex.GetAll(key);
            return ToOuterGroupingElement(geInner);
        }

        public DataSourceBase DataSource { get; private set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public void SetDirty(IndexInvalidationArgs ia)
        {

        }

        public bool Invalidate()
        {
            // Nothing is cached here, so invalidation always reports success and dirty
            // notifications are ignored.
            return true;
        }

        /// <summary>
        /// Anzahl der Einträge im Index.
        /// </summary>
        public int Count => DataSource.Count;

        /// <summary>
        /// Gibt den zugehörigen Index des ersten zutreffenden Datensatzes
        /// im zugehörigen DataSource eines Indexes zurück oder -1.
        /// </summary>
        /// <param name="key">Ein ID.</param>
        /// <returns>Index im DataSource oder -1, wenn der ID nicht gefunden wurde.</returns>
        public int this[object key]
        {
            get
            {
                int innerIndex = InnerIndex[key];

                if (innerIndex < 0)
                {
                    return -1;
                }

                // The mapping may return a negative value for an inner row that is not visible.
                // In that case the other inner rows with the same key are tried.
                int outerIndex = InnerRowIndexToOuterRowIndex(innerIndex);
                if (outerIndex < 0)
                {
                    GroupingElement geOuter = GetAll(key);
                    return geOuter != null && geOuter.Values.Any() ? geOuter.Values.First() : -1;
                }
                return outerIndex;
            }
        }

        private GroupingElement ToOuterGroupingElement(GroupingElement geInner)
        {
            if (geInner == null)
            {
                return null;
            }

            // Inner rows with no outer row, where the mapping gives a negative value, are dropped.
            // Duplicates are removed when several inner rows map to the same outer row. Order
            // follows the first occurrence.
            GroupingElement retVal = GroupingElement.Create(geInner.Key, geInner.Values.Select(_v => InnerRowIndexToOuterRowIndex(_v)).Where(_z => _z >= 0).Distinct().ToArray());
            return retVal;
        }

        public IEnumerator<GroupingElement> GetEnumerator()
        {
            foreach (var geInner in (IEnumerable<GroupingElement>)InnerIndex)
            {
                yield return ToOuterGroupingElement(geInner);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<GroupingElement>)this).GetEnumerator();
        }
    }
}
