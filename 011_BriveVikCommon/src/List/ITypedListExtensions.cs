/*
 * Finds a property descriptor by name among the item properties that an ITypedList reports.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.List
{
    public static class ITypedListExtensions
    {
        public static PropertyDescriptor GetPropertyDescriptor(this ITypedList l, string name)
        {
            if (l == null) throw new ArgumentNullException(nameof(l));
            if (name == null) throw new ArgumentNullException(nameof(name));

            // Null list accessors ask for the properties of the list's items. The name comparison
            // is ordinal and case-sensitive, the first match wins, and null means no match.
            foreach (PropertyDescriptor d in l.GetItemProperties(null))
            {
                if (object.Equals(d.Name, name))
                {
                    return d;
                }
            }

            return null;
        }
    }
}
