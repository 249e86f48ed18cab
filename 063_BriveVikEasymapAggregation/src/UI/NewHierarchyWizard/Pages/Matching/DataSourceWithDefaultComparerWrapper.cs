/*
 * Wraps a data source so binding code sees it as an ordinary list while searches use a fixed
 * comparer type. The list, collection, binding and typed-list members forward to the wrapped
 * source. The exceptions are Find, which passes the stored comparer type to the source's own Find,
 * and change notification, which is reported as unsupported. A subclass fixes the comparer to
 * LTKeyComparerIndex, and an extension method builds that subclass from a data source.
 */
using System;
using System.Collections;
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Matching
{
    class DataSourceWithDefaultComparerWrapper : IList, IBindingList, ITypedList
    {
        DataSource m_wrappeddataSource;

        Type m_comparerType;
        /// <summary>
        /// A null data source makes both List and BindingList null, so construction fails with
        /// ArgumentException instead of the first forwarded call throwing.
        /// </summary>
        public DataSourceWithDefaultComparerWrapper(DataSource dataSource, Type comparerType)
        {
            m_wrappeddataSource = dataSource;
            m_comparerType = comparerType;
            if (List == null)
                throw new ArgumentException();
            if (BindingList == null)
                throw new ArgumentException();
        }

        /// <summary>
        /// All three return the same wrapped object, typed as a different interface.
        /// </summary>
        IList List { get { return m_wrappeddataSource; } }
        IBindingList BindingList { get { return m_wrappeddataSource; } }
        ITypedList TypedList { get { return m_wrappeddataSource; } }

        #region IList Members

        public int Add(object value)
        { return List.Add(value); }

        public void Clear()
        { List.Clear(); }

        public bool Contains(object value)
        { return List.Contains(value); }

        public int IndexOf(object value)
        { return List.IndexOf(value); }

        public void Insert(int index, object value)
        { List.Insert(index, value); }

        public bool IsFixedSize
        { get { return List.IsFixedSize; } }

        public bool IsReadOnly
        { get { return List.IsReadOnly; } }

        public void Remove(object value)
        { List.Remove(value); }

        public void RemoveAt(int index)
        { List.RemoveAt(index); }

        public object this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        { List.CopyTo(array, index); }

        public int Count
        { get { return List.Count; } }

        public bool IsSynchronized
        { get { return List.IsSynchronized; } }

        public object SyncRoot
        { get { return List.SyncRoot; } }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }

        #endregion

        #region IBindingList Members

        public void AddIndex(PropertyDescriptor property)
        { BindingList.AddIndex(property); }

        public object AddNew()
        { return BindingList.AddNew(); }

        public bool AllowEdit
        { get { return BindingList.AllowEdit; } }

        public bool AllowNew
        { get { return BindingList.AllowNew; } }

        public bool AllowRemove
        { get { return BindingList.AllowRemove; } }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        { BindingList.ApplySort(property, direction); }

        /// <summary>
        /// Unlike the forwarded members, this search goes to the source's three-argument Find with
        /// the comparer type given at construction. As a result, IBindingList.Find uses that
        /// comparer's key equality.
        /// </summary>
        public int Find(PropertyDescriptor property, object key)
        {
            return m_wrappeddataSource.Find(property, m_comparerType, key);
        }

        public bool IsSorted
        { get { return BindingList.IsSorted; } }

        /// <summary>
        /// The wrapper raises this event nowhere, which matches SupportsChangeNotification being
        /// false.
        /// </summary>
        public event ListChangedEventHandler ListChanged;
        public void RemoveIndex(PropertyDescriptor property)
        { BindingList.RemoveIndex(property); }

        public void RemoveSort()
        { BindingList.RemoveSort(); }

        public ListSortDirection SortDirection
        { get { return BindingList.SortDirection; } }

        public PropertyDescriptor SortProperty
        { get { return BindingList.SortProperty; } }

        /// <summary>
        /// Reported as false regardless of the wrapped source, so binding consumers are told not to
        /// expect ListChanged from the wrapper.
        /// </summary>
        public bool SupportsChangeNotification
        { get { return false; } }

        public bool SupportsSearching
        { get { return BindingList.SupportsSearching; } }

        public bool SupportsSorting
        { get { return BindingList.SupportsSorting; } }

        #endregion

        #region ITypedList Members

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypedList.GetItemProperties(listAccessors);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return TypedList.GetListName(listAccessors);
        }

        #endregion
    }

    /// <summary>
    /// Fixes the search comparer to LTKeyComparerIndex.
    /// </summary>
    class DataSourceWithLTKeyComparerIndexDefault : DataSourceWithDefaultComparerWrapper
    {
        public DataSourceWithLTKeyComparerIndexDefault(DataSource ds) : base(ds, typeof(LTKeyComparerIndex)) { }
    }

    static class DataSourceWithLTKeyComparerIndexDefaultExtensions
    {
        /// <summary>
        /// Returns null for a null source instead of letting the constructor throw
        /// ArgumentException.
        /// </summary>
        public static DataSourceWithLTKeyComparerIndexDefault GetWithLTKeyComparerIndexDefault(this DataSource ds)
        {
            if (ds != null)
                return new DataSourceWithLTKeyComparerIndexDefault(ds);
            return null;
        }

    }
}
