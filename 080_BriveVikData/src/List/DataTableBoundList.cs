/*
 * Presents an IDataTable as a read-only IBindingList and ITypedList so controls can bind to it.
 * Indexing the list yields a DataTableBoundListRow holding the table and a row number. The
 * per-column descriptors from GetItemProperties read cells through that row by column ordinal. The
 * table's Changed event is translated into ListChanged notifications, and Dispose detaches from
 * the table. Every adding, removing, sorting, searching and writing member throws
 * NotSupportedException.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;

using BriveVik.Data.List;

using BriveVik.Common.IO;

namespace BriveVik.Data.List
{
    public class DataTableBoundList : IBindingList, ITypedList, IDisposable
    {
        /// <summary>
        /// Walks positions 0 to Count−1 and re-reads Count on each MoveNext, so rows added to the
        /// table during enumeration are still reached.
        /// </summary>
        public class DataTableBoundListEnumerator 
            :
            System.Collections.IEnumerator,
            System.IDisposable
        {
            private DataTableBoundList m_List;
            protected int m_CurrentPos = -1;

            public DataTableBoundListEnumerator(DataTableBoundList liste)
            {
                m_List = liste;
            }

            #region Implementierung von IEnumerator
            /// <summary>
            /// Each read goes through the list indexer and so returns a new row wrapper.
            /// </summary>
            public object Current
            {
                get
                {
                    return m_List[m_CurrentPos];
                }
            }

            public bool MoveNext()
            {
                if (m_CurrentPos < m_List.Count - 1)
                {
                    m_CurrentPos++;
                    return true;
                }
                else
                    return false;
            }

            public void Reset()
            {
                m_CurrentPos = -1;
            }

            #endregion

            #region Implementierung von IDisposable
            /// <summary>
            /// Drops the list reference, so the enumerator cannot be used afterwards.
            /// </summary>
            public void Dispose()
            {
                m_List = null;
            }
            #endregion
        }

        protected IDataTable m_table;
        public IDataTable Table
        {
            get
            {
                return m_table;
            }
        }

        /// <summary>
        /// Subscribes to the table's Changed event. The table keeps this list referenced through
        /// the handler until Dispose removes it.
        /// </summary>
        public DataTableBoundList(IDataTable table)
        {
            m_table = table;

            m_table.Changed += new AbstractDataTableChangedEventHandler(m_table_Changed);
        }

        public void Dispose()
        {
            if (m_table != null)
            {
                // A new delegate for the same instance and method compares equal, so this removes
                // the handler added in the constructor.
                m_table.Changed -= new AbstractDataTableChangedEventHandler(m_table_Changed);
                m_table = null;
            }
        }

        /// <summary>
        /// A null row list means the whole table changed, so listeners get one Reset with index -1.
        /// Otherwise each listed row gets its own ItemChanged; for example, rows {3, 7} raise two
        /// events with indices 3 and 7.
        /// </summary>
        void m_table_Changed(object sender, AbstractDataTableChangedEventArgs args)
        {
            if (args.ChangedRows == null)
            {
                RaiseListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
            else
            {
                foreach (int r in args.ChangedRows)
                {
                    RaiseListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, r));
                }
            }
        }

        #region Implementierung von IBindingList

        public void AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        public object AddNew()
        {
            throw new NotSupportedException();
        }

        public bool AllowEdit
        {
            get { return false; }
        }

        public bool AllowNew
        {
            get { return false; }
        }

        public bool AllowRemove
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        public bool IsSorted
        {
            get { return false; }
        }

        public event ListChangedEventHandler ListChanged;

        protected void RaiseListChanged(ListChangedEventArgs e)
        {
            if (ListChanged != null)
                ListChanged(this, e);
        }


        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        public void RemoveSort()
        {
            throw new NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        public PropertyDescriptor SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion

        #region Implementierung von IList

        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(object value)
        {
            throw new NotSupportedException();
        }

        public int IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a fresh wrapper on every call with no bounds check. The wrapper reads cells from
        /// the table when accessed, so it reflects later changes rather than a snapshot.
        /// </summary>
        public object this[int index]
        {
            get
            {
                return new DataTableBoundListRow(m_table, index);
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Implementierung von ICollection
        /// <summary>
        /// Lightweight handle to one table row that holds only the table and the row number. Its
        /// indexer reads a cell by column ordinal.
        /// </summary>
        public class DataTableBoundListRow : MarshalByRefObject
        {
            IDataTable m_table;
            int m_row;

            internal DataTableBoundListRow(IDataTable table, int nRow)
            {
                m_table = table;
                m_row = nRow;
            }

            public object this[int n]
            {
                get
                {
                    return m_table[m_row, n];
                }
            }


            public int Index
            {
                get
                {
                    return m_row;
                }
            }

            public IDataTable Table
            {
                get
                {
                    return m_table;
                }
            }
        }

        public void CopyTo(System.Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The row count is read from the table on every call.
        /// </summary>
        public int Count
        {
            get { return m_table.RowCount; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { throw new NotSupportedException(); }
        }
        #endregion

        #region Implementierung von IEnumerable
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new DataTableBoundListEnumerator( this );
        }
        #endregion

        #region Implementierung von ITypedList

        /// <summary>
        /// Reads one column from a DataTableBoundListRow and rejects writes.
        /// </summary>
        public class DataTableBoundListPropertyDescriptor : DataColumnPropertyDescriptor
        {
            bool m_bReconvertNullToDBNull;


            internal DataTableBoundListPropertyDescriptor(DataColumn col, bool bReconvertNullToDBNull) :
                base(col)
            {
                m_bReconvertNullToDBNull = bReconvertNullToDBNull;
               
            }
            public override void SetValue(object component, object value)
            {
                throw new InvalidOperationException();
            }


            public override Type ComponentType
            {
                get
                {
                    return typeof(DataTableBoundListRow);
                }
            }

            /// <summary>
            /// A null component yields DBNull.Value, and a component of another type makes the cast
            /// throw. With the reconvert flag set, a null cell is returned as DBNull.Value;
            /// otherwise it is returned as stored.
            /// </summary>
            public override object GetValue(object component)
            {
                DataTableBoundListRow drv = (DataTableBoundListRow)component;
                if (drv == null)
                    return DBNull.Value;

                object o = drv[m_Column.Ordinal];
                if (m_bReconvertNullToDBNull && o == null)
                    return DBNull.Value;
                
                return o;
            }
        }

        /// <summary>
        /// Ignores listAccessors and builds one new descriptor per table column, in column order.
        /// The table's ConvertDBNull setting tells each descriptor whether to turn null cells into
        /// DBNull.
        /// </summary>
        public virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            List<PropertyDescriptor> lpd = new List<PropertyDescriptor>();

			DataTableBoundListPropertyDescriptor pd;
			foreach (DataColumn dc in m_table.Columns)
           {
               pd = new DataTableBoundListPropertyDescriptor(dc, m_table.ConvertDBNull);
               lpd.Add(pd);
           }
           return new PropertyDescriptorCollection(lpd.ToArray());
        }

        /// <summary>
        /// The table name doubles as the list name.
        /// </summary>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
			return m_table.TableName;
        }
        #endregion
    }
}
