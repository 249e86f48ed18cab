using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.UIDescriptors {
    /// <summary>
    /// gets the property context of the compound object, not the layer
    /// </summary>
    class CompoundLayerUiDescriptor : UITypeDescriptor {
        /// <summary>
        /// When null, calls go to Default.
        /// </summary>
        private UITypeDescriptor _Descriptor;

        public CompoundLayerUiDescriptor() { }

        /// <summary>
        /// creates a descriptor that will forward calls to another descriptor
        /// </summary>
        /// <param name="baseDescriptor"></param>
        public CompoundLayerUiDescriptor(UITypeDescriptor baseDescriptor) {
            this._Descriptor = baseDescriptor;
        }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage) {
            UITypeDescriptor desc2 = this._Descriptor ?? Default;

            // Only the immediate parent is checked. A component directly inside a CompoundLayer is
            // described as that compound, and other objects are passed on unchanged.
            if (obj is WindowlessComponent wc) {
                if (wc.Parent is CompoundLayer compound) {
                    return desc2.GetTypeDescription(desc, compound, context, imageSize, noImage);
                }
            }
            return desc2.GetTypeDescription(desc, obj, context, imageSize, noImage);
        }

    }
}
