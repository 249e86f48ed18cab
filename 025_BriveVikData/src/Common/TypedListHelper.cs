/*
 * Extension helpers that enumerate or look up the property descriptors of typed lists, passing
 * null to GetItemProperties.
 */
namespace BriveVik.Data.Common
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public static class TypedListHelper
    {
        public static IEnumerable<PropertyDescriptor> Columns(this ITypedList list, bool includeHidden = false)
        {
            if (list == null)
            {
                yield break;
            }

            foreach (PropertyDescriptor _pd in list.GetItemProperties(null))
            {
                // Hidden is checked only on ColumnPropertyDescriptor; other descriptors are always
                // returned.
                if (includeHidden || !(_pd is ColumnPropertyDescriptor) || !((ColumnPropertyDescriptor)_pd).Hidden)
                {
                    yield return _pd;
                }
            }
        }

        public static IEnumerable<PropertyDescriptor> Columns(this IBindingList list, bool includeHidden = false)
        {
            // The list must also implement ITypedList; a null list yields nothing.
            return ((ITypedList)list).Columns(includeHidden);
        }

        public static PropertyDescriptor GetProperty(this ITypedList list, string s)
        {
            // Returns the first descriptor whose name matches exactly (case-sensitive), hidden
            // ones included, or null.
            return list.GetItemProperties(null).Cast<PropertyDescriptor>().Where(_pd => _pd.Name == s).FirstOrDefault();
        }
    }
}
