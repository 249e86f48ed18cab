/*
 * Contract that, for a given property descriptor, supplies a UITypeDescriptor and an enumerable of
 * ILTComponent standard values.
 */
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.UIElements
{
 public interface IUITypeDescriptorEditService
    {
        UITypeDescriptor GetUITypeDescriptor(PropertyDescriptor pd);

        IEnumerable<ILTComponent> GetStandardValues(PropertyDescriptor pd);
    }
}
