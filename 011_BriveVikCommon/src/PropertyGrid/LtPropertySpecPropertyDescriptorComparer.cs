/*
 * Orders property descriptors by the Order of their LTPropertyAttribute, ascending. A descriptor
 * that is not an LtPropertySpecPropertyDescriptor, or that has no attribute, sorts before one that
 * does, and two such descriptors compare equal; the assertion reports a non-wrapper argument. For
 * example, orders 5 and 2 give a positive result, so the order-2 property comes first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Logging;

namespace BriveVik.Common.PropertyGrid
{
    public class LtPropertySpecPropertyDescriptorComparer : IComparer<PropertyDescriptor>
    {
        #region IComparer<PropertyDescriptor> Member

        public int Compare(PropertyDescriptor x, PropertyDescriptor y)
        {
            LtPropertySpecPropertyDescriptor lx = x as LtPropertySpecPropertyDescriptor;
            LtPropertySpecPropertyDescriptor ly = y as LtPropertySpecPropertyDescriptor;
            Logging.TraceHelper.Assert(lx != null && ly != null, false);
            if (lx == null && ly == null)
                return 0;
            if (lx == null)
                return -1;
            if (ly == null)
                return 1;

            LTPropertyAttribute px = lx.GetLtProperty(),
                py = ly.GetLtProperty();
            if (px == null && py == null)
                return 0;
            if (px == null)
                return -1;
            if (py == null)
                return 1;
            return px.Order.CompareTo(py.Order);
        }

        #endregion
    }
}
