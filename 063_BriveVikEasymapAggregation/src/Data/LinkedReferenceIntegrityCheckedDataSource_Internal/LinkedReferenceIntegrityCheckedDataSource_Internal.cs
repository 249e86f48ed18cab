/*
 * Two internal view items used by the linked reference view. AggDataSourceViewItem wraps a
 * pipeline item and gives it an AggregatedViewDataSource for grouping. EnumBasedViewItem turns a
 * plain key sequence, optionally de-duplicated, into a one-column data source with no child views.
 * It caches that source until BaseKeys changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal
{
    internal class AggDataSourceViewItem : DataSourceViewItem
    {
        public AggDataSourceViewItem()
        {
            DataSource = new AggregatedViewDataSource();
        }
        public AggDataSourceViewItem(IViewItem src)
            : base(src)
        {
            DataSource = new AggregatedViewDataSource();
        }
    }
    internal class EnumBasedViewItem : SourceItem
    {
        /// <summary>
        /// Cached data source; null means the next GetDataSource builds it again.
        /// </summary>
        DataSource m_ds;
        IEnumerable<object> m_baseKeys;
        public EnumBasedViewItem()
        {
            m_ds = null;
        }
        public EnumBasedViewItem(IEnumerable<object> baseKeys)
            : this()
        {
            BaseKeys = baseKeys;
        }
        public bool Distinct { get; set; }
        public string ColumnName {
            get {
                // Builds a fresh list each time and throws unless it has exactly one property.
                var tl = GetInnerList() as ITypedList;
                if (tl == null || tl.GetItemProperties(null).Count != 1)
                    throw new InvalidOperationException();

                return tl.GetItemProperties(null)[0].Name;
            }
        }
        /// <summary>
        /// Gibt alle direkten Sichten zurück, die diese Sicht benötigt.
        /// </summary>
        public override IEnumerable<IViewItem> Children {
            get { yield break; }
        }
        public IEnumerable<object> BaseKeys {
            get { return m_baseKeys; }
            set {
                m_baseKeys = value;
                // Dropping the cache forces the next GetDataSource to use the new keys.
                m_ds = null;
                this.Reset();
            }
        }
        object GetInnerList()
        {
            var tr = BaseKeys;

            // Distinct is read only when the list is built, so changing it after the cache exists
            // has no effect until BaseKeys is set again.
            if (Distinct)
                tr = tr.Distinct((System.Collections.Generic.IEqualityComparer<object>)new LTGeneralKeyComparer());
            return new ListBoundTypedList(tr);
        }
        public override object GetDataSource()
        {
            if (m_ds != null)
                return m_ds;

            m_ds = new DataSource();
            m_ds.SetDataSource(GetInnerList());
            m_ds.AutoGenerateColumns();
            TraceHelper.Assert(m_ds.Columns.Count == 1, false);
            return m_ds;
        }
        public override SourceItem FindSourceItemForColumn(string columnName)
        {
            // Only its single key column maps to this item; any other name gives null.
            if (columnName == ColumnName)
                return this;

            return null;
        }
    }
}
