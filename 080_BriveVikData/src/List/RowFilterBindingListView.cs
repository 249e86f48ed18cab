/*
 * View over an IBindingList that, while FilterEnabled is set, shows only the source rows a
 * subclass accepts in InternalFilterRow. Accepted rows are kept as a list of source indices.
 * InitFilter rebuilds that list lazily, on the first Count, indexer or lookup after ResetFilter
 * has marked it stale. Source changes, mutating calls, sorting and toggling the filter all mark it
 * stale; source changes, FilterEnabled and RemoveFilter also raise a Reset. With the filter off,
 * positions pass straight through to the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public abstract class RowFilterBindingListView
            :
            IBindingListView,
            IDisposable
    {
        protected IBindingList m_BindingList;
        protected bool m_FilterInitialized = false;
        /// <summary>
        /// Maps view position to source index. It is ascending because InitFilter scans the source
        /// in order, and it is valid only while m_FilterInitialized is true.
        /// </summary>
        protected List<int> m_Index;
        /// <summary>
        /// Starts false, so a new view passes all rows through until the filter is enabled.
        /// </summary>
        protected bool m_FilterEnabled;
        /// <summary>
        /// Reads Count on each MoveNext and fetches items through the view indexer, so it yields
        /// only accepted rows.
        /// </summary>
        private class RowFilterBindingListEnumerator 
			:
			System.Collections.IEnumerator,
			System.IDisposable
        {

            private RowFilterBindingListView m_View;
            private int m_Index = -1;

            public RowFilterBindingListEnumerator(RowFilterBindingListView view)
            {
                m_View = view;
            }


            #region Implementation von IEnumerator
            public object Current
            {
                get
                {
                    return m_View[m_Index];
                }
            }

            public bool MoveNext()
            {
                if (m_Index < m_View.Count - 1)
                {
                    m_Index++;
                    return true;
                }
                else
                    return false;
            }

            public void Reset()
            {
                m_Index = -1;
            }
            #endregion

            #region Implementierung von IDisposable
            public void Dispose()
            {
                m_View = null;
            }
            #endregion
        }

        /// <summary>
        /// The handler is attached only when the source supports change notification. Otherwise,
        /// source edits go unnoticed until a member here resets the filter.
        /// </summary>
        public RowFilterBindingListView(IBindingList liste)
        {
            m_BindingList = liste;
            if (m_BindingList.SupportsChangeNotification)
            {
                m_BindingList.ListChanged += new ListChangedEventHandler(m_BindingList_ListChanged);
            }

            ResetFilter();
        }

        public virtual object DataSource
        {
            get
            {
                return m_BindingList;
            }
            // An IListSource is unwrapped through GetList, whose result must be an IBindingList.
            // The change handler moves from the old list to the new one and the filter is marked
            // stale, but no ListChanged is raised here.
            set
            {
                if (value == null ||
                    ((!(value is IListSource)) &&
                    (!(value is IBindingList)) &&
                    (!(value is ITypedList))))
                {
                    throw new ArgumentException();
                }

                IBindingList list;
                if (value is IListSource)
                    list = (IBindingList)((IListSource)value).GetList();
                else
                    list = (IBindingList)value;

                if (m_BindingList != null && m_BindingList.SupportsChangeNotification)
                    m_BindingList.ListChanged -= new ListChangedEventHandler(m_BindingList_ListChanged);
                m_BindingList = list;
                if (m_BindingList.SupportsChangeNotification)
                    m_BindingList.ListChanged += new ListChangedEventHandler(m_BindingList_ListChanged);
                ResetFilter();
            }

        }

        public bool FilterEnabled
        {
            get
            {
                return m_FilterEnabled;
            }
            // Raises Reset so listeners re-read Count and rows under the new setting.
            set
            {
                m_FilterEnabled = value;
                ResetFilter();
                RaiseListChanged(ListChangedType.Reset);
            }
        }

        /// <summary>
        /// Only flags m_Index as stale; the rebuild waits for the next access.
        /// </summary>
        protected void ResetFilter()
        {
            m_FilterInitialized = false;
        }

        protected abstract void InternalBeginFilterRows();
        protected abstract void InternalEndFilterRows();
        protected abstract bool InternalFilterRow(object row, int index);

        /// <summary>
        /// Example: five source rows, of which InternalFilterRow accepts 1 and 3, give m_Index [1,
        /// 3], so Count is 2 and view position 1 reads source row 3. The begin and end hooks
        /// bracket the scan. If a row check throws, the flag stays false and the next access
        /// rescans.
        /// </summary>
        protected void InitFilter()
        {
            if (!m_FilterEnabled || m_FilterInitialized)
                return;

            m_Index = new List<int>(m_BindingList.Count);
            InternalBeginFilterRows();
            for (int i = 0; i < m_BindingList.Count; i++)
            {

                if (InternalFilterRow(m_BindingList[i], i))
                {
                    m_Index.Add(i);
                }
            }
            InternalEndFilterRows();
            m_FilterInitialized = true;
        }

        /// <summary>
        /// Maps a source index to a view position by linear search. With m_Index [1, 3], source 3
        /// gives 1, while a filtered-out source 2 gives -1, as does a source index of -1.
        /// </summary>
        public int GetFilterIndex(int index)
        {
            if (m_FilterEnabled)
            {
                InitFilter();
                return m_Index.IndexOf(index);
            }
            else
            {
                return index;
            }
        }

        /// <summary>
        /// Maps a view position to a source index. A position at or beyond the filtered Count
        /// throws from the List indexer.
        /// </summary>
        public int GetRealIndex(int index)
        {
            if (m_FilterEnabled)
            {
                InitFilter();
                return m_Index[index];
            }
            else
            {
                return index;
            }
        }
        #region Implementierung von IBindingListView
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Every notification carries index -1.
        /// </summary>
        protected void RaiseListChanged(ListChangedType listChangedType)
        {
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(listChangedType, -1));
        }

        /// <summary>
        /// Any source change, even a single ItemChanged, invalidates the whole filter and is passed
        /// on as a Reset.
        /// </summary>
        void m_BindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            ResetFilter();
            RaiseListChanged(ListChangedType.Reset);
        }

        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            throw new NotSupportedException();
        }

        public string Filter
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }

        }
        /// <summary>
        /// Does not switch filtering off. It forces the rows to be filtered again and tells
        /// listeners to reload.
        /// </summary>
        public void RemoveFilter()
        {
            ResetFilter();
            RaiseListChanged(ListChangedType.Reset);

        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get
            {
                return null;
            }
        }

        public bool SupportsAdvancedSorting
        {
            get { return false; }
        }

        public bool SupportsFiltering
        {
            get { return false; }
        }

        #endregion

        #region Implementierung von IBindingList

        public void AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            m_BindingList.AddIndex(property);
        }

        public object AddNew()
        {
            ResetFilter();
            return m_BindingList.AddNew();
        }

        public bool AllowEdit
        {
            get { return m_BindingList.AllowEdit; }
        }

        public bool AllowNew
        {
            get { return m_BindingList.AllowNew; }
        }

        public bool AllowRemove
        {
            get { return m_BindingList.AllowRemove; }
        }

        public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
        {
            ResetFilter();
            m_BindingList.ApplySort(property, direction);
        }

        /// <summary>
        /// The source's result is translated to a view position, so a match the filter hides comes
        /// back as -1.
        /// </summary>
        public int Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            int i = m_BindingList.Find(property, key);
            return GetFilterIndex(i);
        }

        public bool IsSorted
        {
            get { return m_BindingList.IsSorted; }
        }

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            m_BindingList.RemoveIndex(property);
        }

        public void RemoveSort()
        {
            ResetFilter();
            m_BindingList.RemoveSort();
        }

        public System.ComponentModel.ListSortDirection SortDirection
        {
            get { return m_BindingList.SortDirection; }
        }

        public System.ComponentModel.PropertyDescriptor SortProperty
        {
            get { return m_BindingList.SortProperty; }
        }

        public bool SupportsChangeNotification
        {
            get
            {
                // After Dispose the source is null, so this reports false instead of throwing.
                if (m_BindingList == null)
                    return false;
                return m_BindingList.SupportsChangeNotification;
            }
        }

        public bool SupportsSearching
        {
            get { return m_BindingList.SupportsSearching; }
        }

        public bool SupportsSorting
        {
            get { return m_BindingList.SupportsSorting; }
        }

        #endregion

        #region Implementierung von IList

        public int Add(object value)
        {
            ResetFilter();
            return m_BindingList.Add(value);
        }

        public void Clear()
        {
            ResetFilter();
            m_BindingList.Clear();
        }

        /// <summary>
        /// Therefore false for items present in the source but hidden by the filter.
        /// </summary>
        public bool Contains(object value)
        {
            return IndexOf(value) > -1;
        }

        public int IndexOf(object value)
        {
            int i = m_BindingList.IndexOf(value);
            return GetFilterIndex(i);
        }

        /// <summary>
        /// index is handed to the source unchanged, so it is a source position, not a view
        /// position; the same holds for RemoveAt.
        /// </summary>
        public void Insert(int index, object value)
        {
            ResetFilter();
            m_BindingList.Insert(index, value);
        }

        public bool IsFixedSize
        {
            get { return m_BindingList.IsFixedSize; }
        }

        public bool IsReadOnly
        {
            get { return m_BindingList.IsReadOnly; }
        }

        public void Remove(object value)
        {
            ResetFilter();
            m_BindingList.Remove(value);
        }

        public void RemoveAt(int index)
        {
            ResetFilter();
            m_BindingList.RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return m_BindingList[GetRealIndex(index)];
            }
            // Writes through the position mapping, then marks the filter stale because the new
            // value may no longer pass it.
            set
            {
                m_BindingList[GetRealIndex(index)] = value;
                ResetFilter();
            }
        }
        #endregion

        #region Implementierung von ICollection

        /// <summary>
        /// Copies only the visible rows, in view order, starting at array[index].
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        /// <summary>
        /// Triggers a rebuild when the filter is stale, so the first Count after a change scans the
        /// whole source.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_FilterEnabled)
                {
                    InitFilter();
                    return m_Index.Count;
                }
                else
                    return m_BindingList.Count;
            }
        }

        public bool IsSynchronized
        {
            get { return m_BindingList.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return m_BindingList.SyncRoot; }
        }
        #endregion

        #region Implementierung von IEnumerable
        public IEnumerator GetEnumerator()
        {
            return new RowFilterBindingListEnumerator( this );
        }
        #endregion

        /// <summary>
        /// Detaches from the source's ListChanged with an equal delegate and drops both references,
        /// leaving the view unusable afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            m_Index = null;
            if (m_BindingList != null && m_BindingList.SupportsChangeNotification)
            {
                m_BindingList.ListChanged -= new ListChangedEventHandler(m_BindingList_ListChanged);

            }
            m_BindingList = null;
        }
    }

}
