/*
 * Row filter view that also implements ITypedList by forwarding GetItemProperties and GetListName
 * to the wrapped list. That list must be both ITypedList and IBindingList, or the constructor's
 * cast throws InvalidCastException.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.List
{
    public abstract class TypedRowFilterBindingListView
        :
        RowFilterBindingListView,
        ITypedList

    {
        public TypedRowFilterBindingListView(ITypedList list) :
            base((IBindingList)list)
        {
        }


        #region Implementierung von ITypedList

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return ((ITypedList)m_BindingList).GetItemProperties(listAccessors);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return ((ITypedList)m_BindingList).GetListName(listAccessors);
        }

        #endregion
    }
}
