/*
 * Fallback descriptor that fills a TypeDescription from the object itself. The object's own
 * IUITypeDescriptor gets the first chance. Otherwise the name and caption come from an
 * ILTComponent, a PropertyDescriptor or ToString.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.UIElements {
    /// <summary>
    /// Provides a default way to describe a type, used when no other UITypeDescriptor
    /// is applicable.
    /// </summary>
    class DefaultUITypeDescriptor : UITypeDescriptor {
        public DefaultUITypeDescriptor() {
        }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage) {
            if (obj == null) return false;

            // If the object describes itself successfully, its result stands and no icon is
            // attached here.
            if (obj is IUITypeDescriptor && ((IUITypeDescriptor)obj).GetTypeDescription(desc, context, imageSize))
                return true;

            if (obj is ComponentModel.ILTComponent) {
                desc.Name = ((ComponentModel.ILTComponent)obj).Name;
                desc.Caption = ((ComponentModel.ILTComponent)obj).Caption;
            }
            else if (obj is System.ComponentModel.PropertyDescriptor) {
                desc.Name = ((System.ComponentModel.PropertyDescriptor)obj).Name;
                desc.Caption = ((System.ComponentModel.PropertyDescriptor)obj).DisplayName;
            }
            else {
                desc.Name = obj.ToString();
                desc.Caption = obj.ToString();
            }

            // The icon is attached only when images are wanted, and imageSize becomes its
            // preferred size.
            if (obj is IIconProvider && !noImage) {
                desc.SetIconProvider((IIconProvider)obj, imageSize);
            }
            
            // Any non-null object counts as described.
            return true;
        }
    }
}
