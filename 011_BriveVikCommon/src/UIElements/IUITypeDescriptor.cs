using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIElements {
    public interface IUITypeDescriptor {
        bool GetTypeDescription(TypeDescription desc, object context, Size imageSize);
    }

    public static class UITypeDescriptorExtensions {
        /// <summary>
        /// Describes like GetTypeDescription(desc, context, imageSize); the descriptor gives its
        /// icon either way (callers that want none don't draw it).
        /// </summary>
        public static bool GetTypeDescription(this IUITypeDescriptor descriptor, TypeDescription desc, object context, Size imageSize, bool noImage) {
            return descriptor.GetTypeDescription(desc, context, imageSize);
        }
    }

    public interface IUITypeDescriptorEditService {
        UITypeDescriptor GetUITypeDescriptor(PropertyDescriptor pd);

        System.Collections.Generic.IEnumerable< ComponentModel.ILTComponent > GetStandardValues(
            PropertyDescriptor pd);
    }
}
