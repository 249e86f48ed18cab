using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIElements {
    public interface IUITypeDescriptor {
        bool GetTypeDescription(TypeDescription desc, object context, Size imageSize);
    }

    public interface IUITypeDescriptorEditService {
        UITypeDescriptor GetUITypeDescriptor(PropertyDescriptor pd);

        System.Collections.Generic.IEnumerable< ComponentModel.ILTComponent > GetStandardValues(
            PropertyDescriptor pd);
    }
}
