using System.Collections.Generic;
using System;
using System.ComponentModel;

namespace BriveVik.Data.List
{
	/// <summary>
	/// A bound typed list with notification support and default empty element support
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class EnumerableBoundTypedListWithNotification<T> : EnumerableBoundTypedList<T>, IBindingList
	{

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		public EnumerableBoundTypedListWithNotification()
		{
		}

		/// <summary>
		/// Initializes a new instance of this class
		/// </summary>
		/// <param name="e">enumerable to initialize list</param>
		public EnumerableBoundTypedListWithNotification(IEnumerable<T> e) : base(e)
		{
		}

        /// <summary>
        /// Raises the ListChanged event with the specified ListChangedType
        /// </summary>
        public void RaiseChanged(ListChangedType changeType)
        {
            // With no subscribers, the call does nothing.
            if (ListChanged == null) 
                return;

            // An index of -1 means no single item changed, so the binding refreshes as a whole.
            ListChangedEventArgs args = new ListChangedEventArgs(changeType, -1);
            ListChanged(this, args); //Tell binding component to refresh itself
        }

		#region IBindingList Members

		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			throw new System.NotSupportedException();
		}

		object IBindingList.AddNew()
		{
			// Returns a boolean rather than a new item; nothing is added to the list.
			return true;
		}

		bool IBindingList.AllowEdit
		{
			get
			{
				return true;
			}
		}

		bool IBindingList.AllowNew
		{
			get
			{
				return true;
			}
		}

		bool IBindingList.AllowRemove
		{
			get
			{
				return true;
			}
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			throw new System.NotSupportedException();
		}

		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			throw new System.NotSupportedException();
		}

		bool IBindingList.IsSorted
		{
			get
			{
				return false;
			}
		}

		public event ListChangedEventHandler ListChanged;

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			throw new System.NotSupportedException();
		}

		void IBindingList.RemoveSort()
		{
			throw new System.NotSupportedException();
		}

		ListSortDirection IBindingList.SortDirection
		{
			get { throw new System.NotSupportedException(); }
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get { throw new System.NotSupportedException(); }
		}

		bool IBindingList.SupportsChangeNotification
		{
			get
			{
				return true;
			}
		}

		bool IBindingList.SupportsSearching
		{
			get
			{
				return false;
			}
		}

		bool IBindingList.SupportsSorting
		{
			get
			{
				return false;
			}
		}

		#endregion
	}

}
