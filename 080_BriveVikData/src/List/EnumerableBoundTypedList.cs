/*
 * Holds rows of T in a private List<T> and exposes them through the generic and non-generic list
 * interfaces plus ITypedList, so a binding consumer can read columns from the properties of T.
 * Every member forwards to that inner list. The non-generic IList members cast their object
 * argument to T and call the typed members, so both interfaces share one set of rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public class EnumerableBoundTypedList<T> : IList<T>, IList, ITypedList
    {
        /// <summary>
        /// Sole storage for the rows; every member reads or changes this list directly.
        /// </summary>
        List<T> m_rows;

        public EnumerableBoundTypedList()
        {
            m_rows = new List<T>();
        }

        public EnumerableBoundTypedList(IEnumerable<T> e)
        {
            // List<T>(IEnumerable<T>) copies the sequence, so later changes to the source
            // enumerable do not reach this list, and a null sequence throws here.
            m_rows = new List<T>(e);
        }

        #region IList<T> Members

        /// <summary>
        /// Returns the new row's index, which is always the last one: adding to a list of 3 rows
        /// returns 3. The explicit ICollection&lt;T&gt; and IList Add both route here.
        /// </summary>
        public int Add(T value)
        {
            m_rows.Add(value);
            return m_rows.Count - 1;
        }

        public void Clear()
        {
            m_rows.Clear();
        }

        public bool Contains(T value)
        {
            return m_rows.Contains(value);
        }

        public int IndexOf(T value)
        {
            return m_rows.IndexOf(value);
        }

        public void Insert(int index, T value)
        {
            m_rows.Insert(index, value);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Drops the bool that List&lt;T&gt;.Remove reports; the explicit
        /// ICollection&lt;T&gt;.Remove below passes it on.
        /// </summary>
        public void Remove(T value)
        {
            m_rows.Remove(value);
        }

        public void RemoveAt(int index)
        {
            m_rows.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return m_rows[index]; }
            set { m_rows[index] = value; }
        }
        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { return m_rows.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return m_rows.GetEnumerator();
        }
        #endregion

        #region ITypedList Members

        /// <summary>
        /// Ignores listAccessors and always describes T itself, so columns are available even while
        /// the list is empty.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypeDescriptor.GetProperties(typeof(T));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return "Liste";
        }
        #endregion

        #region ICollection<T> Members

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false when the item was not in the list.
        /// </summary>
        bool ICollection<T>.Remove(T item)
        {
            return m_rows.Remove(item);
        }
        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Yields the rows one by one from the inner list's enumerator, so changing the list while
        /// enumerating throws InvalidOperationException, as List&lt;T&gt; does.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            foreach (T current in m_rows)
            {
                yield return current;
            }
        }
        #endregion

        #region IList Members

        /// <summary>
        /// The (T) cast throws InvalidCastException when value is not a T, so for Contains, IndexOf
        /// and Remove a wrong-typed argument throws instead of returning false or -1.
        /// </summary>
        int IList.Add(object value)
        {
            return Add((T)value);
        }

        bool IList.Contains(object value)
        {
            return Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((T)value);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            Remove((T)value);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (T)value;
            }
        }
        #endregion
    }
}
