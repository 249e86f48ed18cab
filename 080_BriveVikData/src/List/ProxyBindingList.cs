/*
 * Passes every IBindingList, IList and ICollection member through to a source binding list given
 * at construction, and re-raises the source's ListChanged with itself as sender. All members are
 * virtual, so a subclass can override single operations while the rest keep reaching the source,
 * which it can also reach through BaseList. The constructor subscribes to the source and Dispose
 * unsubscribes; until Dispose runs, the source's event holds a reference to the proxy.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public class ProxyBindingList : IBindingList, IDisposable
    {
        private IBindingList m_src;
        public ProxyBindingList(IBindingList src)
        {
            // Rejecting null here lets every forwarding member use m_src without a check.
            if (src == null) throw new ArgumentNullException();
            m_src = src;
            // This subscription is what lets the proxy relay notifications; it is removed only in
            // Dispose.
            m_src.ListChanged += m_src_ListChanged;
        }

        protected IBindingList BaseList
        {
            get
            {
                return m_src;
            }
        }

        /// <summary>
        /// Copying the field into a local first means a subscriber removed on another thread
        /// between the null check and the call cannot leave a null delegate to invoke. The event
        /// args are passed on unchanged, so NewIndex and OldIndex keep the source's positions,
        /// which match the proxy's because the indexer forwards without remapping.
        /// </summary>
        private void m_src_ListChanged(object sender, ListChangedEventArgs e)
        {
            ListChangedEventHandler handler = m_listChangedEvent;
            if (handler != null)
            { 
                handler(this, e);                
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Only detaches the handler; the source reference is kept, so forwarding members still
        /// work afterwards but no further ListChanged events are relayed.
        /// </summary>
        public void Dispose()
        {
            if (m_src != null)
            {
                m_src.ListChanged -= m_src_ListChanged;                
            }
        }
        #endregion

        #region IBindingList Members

        public virtual void AddIndex(PropertyDescriptor property)
        {
            m_src.AddIndex(property);
        }

        public virtual object AddNew()
        {
            return m_src.AddNew();
        }

        public virtual bool AllowEdit
        {
            get { return m_src.AllowEdit; }
        }

        public virtual bool AllowNew
        {
            get { return m_src.AllowNew; }
        }

        public virtual bool AllowRemove
        {
            get { return m_src.AllowRemove; }
        }

        public virtual void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            m_src.ApplySort(property, direction);
        }

        public virtual int Find(PropertyDescriptor property, object key)
        {
            return m_src.Find(property, key);
        }

        public virtual bool IsSorted
        {
            get { return m_src.IsSorted; }
        }

        /// <summary>
        /// Holds the proxy's own subscribers, which are separate from the source's subscribers; the
        /// source's subscribers see the source as sender.
        /// </summary>
        ListChangedEventHandler m_listChangedEvent;
        public event ListChangedEventHandler ListChanged
        {
            // Lock-free add: combine with the value read, and CompareExchange stores the result
            // only if the field is still unchanged; on a race the loop retries with the newer
            // delegate it returned.
            add
            {
                ListChangedEventHandler ldelegateOld = m_listChangedEvent;
                ListChangedEventHandler ldelegateExpected;
                do
                {
                    ldelegateExpected = ldelegateOld;
                    ListChangedEventHandler ldelegateNew =
                        (ListChangedEventHandler)Delegate.Combine(ldelegateExpected, value);
                    ldelegateOld = System.Threading.Interlocked.CompareExchange(ref m_listChangedEvent, ldelegateNew, ldelegateExpected);
                } while (ldelegateOld != ldelegateExpected);
            }
            // Same compare-and-retry loop using Delegate.Remove.
            remove
            {
                ListChangedEventHandler ldelegateOld = m_listChangedEvent;
                ListChangedEventHandler ldelegateExpected;
                do
                {
                    ldelegateExpected = ldelegateOld;
                    ListChangedEventHandler ldelegateNew =
                        (ListChangedEventHandler)Delegate.Remove(ldelegateExpected, value);
                    ldelegateOld = System.Threading.Interlocked.CompareExchange(ref m_listChangedEvent, ldelegateNew, ldelegateExpected);
                } while (ldelegateOld != ldelegateExpected);
            }
        }

        public virtual void RemoveIndex(PropertyDescriptor property)
        {
            m_src.RemoveIndex(property);
        }

        public virtual void RemoveSort()
        {
            m_src.RemoveSort();
        }

        public virtual ListSortDirection SortDirection
        {
            get { return m_src.SortDirection; }
        }

        public virtual PropertyDescriptor SortProperty
        {
            get { return m_src.SortProperty; }
        }

        public virtual bool SupportsChangeNotification
        {
            get { return m_src.SupportsChangeNotification; }
        }

        public virtual bool SupportsSearching
        {
            get { return m_src.SupportsSearching; }
        }

        public virtual bool SupportsSorting
        {
            get { return m_src.SupportsSorting; }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Returns whatever index the source assigns, since the proxy holds no rows of its own.
        /// </summary>
        public virtual int Add(object value)
        {
            return m_src.Add(value);
        }

        public virtual void Clear()
        {
            m_src.Clear();
        }

        public virtual bool Contains(object value)
        {
            return m_src.Contains(value);
        }

        public virtual int IndexOf(object value)
        {
            return m_src.IndexOf(value);
        }

        public virtual void Insert(int index, object value)
        {
            m_src.Insert(index, value);
        }

        public virtual bool IsFixedSize
        {
            get { return m_src.IsFixedSize; }
        }

        public virtual bool IsReadOnly
        {
            get { return m_src.IsReadOnly; }
        }

        public virtual void Remove(object value)
        {
            m_src.Remove(value);
        }

        public virtual void RemoveAt(int index)
        {
            m_src.RemoveAt(index);
        }

        public virtual object this[int index]
        {
            get
            {
                return m_src[index];
            }
            set
            {
                m_src[index] = value;
            }
        }
        #endregion

        #region ICollection Members

        public virtual void CopyTo(Array array, int index)
        {
            m_src.CopyTo(array, index);
        }

        public virtual int Count
        {
            get { return m_src.Count; }
        }

        public virtual bool IsSynchronized
        {
            get { return m_src.IsSynchronized; }
        }

        public virtual object SyncRoot
        {
            get { return m_src.SyncRoot; }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the source directly, so its enumerator's rules on concurrent changes apply.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return m_src.GetEnumerator();
        }
        #endregion
    }
}
