/*
 * Adds IBindingList to the typed list so data-bound controls can subscribe to ListChanged and see
 * that change notification is supported. The inherited add, remove and indexer members raise no
 * event, so whoever changes the rows must call RaiseChanged afterwards to tell listeners. Editing,
 * adding and removing are reported as allowed, while searching and sorting are reported as
 * unsupported.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public class EnumerableBoundTypedListWithNotification<T> : EnumerableBoundTypedList<T>, IBindingList
    {
        public EnumerableBoundTypedListWithNotification()
        {            
        }

        public EnumerableBoundTypedListWithNotification(IEnumerable<T> e) : base(e)
        {            
        }

        #region Interne Liste (IBindingList)

        /// <summary>
        /// Sends one ListChangedEventArgs with index -1, reporting a change of the given kind
        /// without naming a row, for example ListChangedType.Reset after a bulk refill. With no
        /// subscriber it returns at once.
        /// </summary>
        public void RaiseChanged(ListChangedType changeType)
        {
            if (m_ListChangedEventHandler == null) return;
            var Arguments = new ListChangedEventArgs(changeType, -1);
            m_ListChangedEventHandler(this, Arguments);           
        }
        #endregion


        #region IBindingList Members

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new System.NotImplementedException();
        }

        object IBindingList.AddNew()
        {
            return true;
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new System.NotImplementedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new System.NotImplementedException();
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Backing field for ListChanged; only the accessors below and RaiseChanged touch it.
        /// </summary>
        ListChangedEventHandler m_ListChangedEventHandler;
        public event ListChangedEventHandler ListChanged
        {
            // Lock-free add: build the combined delegate from the value read, then CompareExchange
            // installs it only if the field still holds that value; if another thread changed the
            // field meanwhile, the loop retries from the value CompareExchange returned.
            add
            {
                ListChangedEventHandler ldelegateOld = m_ListChangedEventHandler;
                ListChangedEventHandler ldelegateExpected;
                do
                {
                    ldelegateExpected = ldelegateOld;
                    ListChangedEventHandler ldelegateNew =
                        (ListChangedEventHandler)System.Delegate.Combine(ldelegateExpected, value);
                    ldelegateOld = System.Threading.Interlocked.CompareExchange(ref m_ListChangedEventHandler, ldelegateNew, ldelegateExpected);
                } while (ldelegateOld != ldelegateExpected);
            }
            // Same retry loop with Delegate.Remove, so a concurrent add or remove is not lost.
            remove
            {
                ListChangedEventHandler ldelegateOld = m_ListChangedEventHandler;
                ListChangedEventHandler ldelegateExpected;
                do
                {
                    ldelegateExpected = ldelegateOld;
                    ListChangedEventHandler ldelegateNew =
                        (ListChangedEventHandler)System.Delegate.Remove(ldelegateExpected, value);
                    ldelegateOld = System.Threading.Interlocked.CompareExchange(ref m_ListChangedEventHandler, ldelegateNew, ldelegateExpected);
                } while (ldelegateOld != ldelegateExpected);
            }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new System.NotImplementedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new System.NotImplementedException();
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new System.NotImplementedException(); }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Together with the two flags below, tells binding clients that change notification is
        /// offered but searching and sorting are not.
        /// </summary>
        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        #endregion
    }
}
