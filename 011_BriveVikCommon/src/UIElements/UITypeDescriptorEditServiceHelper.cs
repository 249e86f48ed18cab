using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace BriveVik.Common.UIElements {
    /// <summary>
    /// Contains helper methods for <see cref="IUITypeDescriptorEditService"/>.
    /// </summary>
    public static class UITypeDescriptorEditServiceHelper {
        /// <summary>
        /// Retrieves the UITypeDescriptorInfo objects that can be used to
        /// describe the <see cref="ComponentModel.ILTComponent"/> value that is
        /// being edited and provides access to the available values.
        /// </summary>
        public static UITypeDescriptorInfos GetUITypeDescriptorInfos(this ITypeDescriptorContext context) {
            // A null context still gives a usable object, whose members return the default
            // descriptor and empty values.
            if (context == null) return new UITypeDescriptorInfos(null, null);
            // Instance is only used as an edit service if it implements the interface; otherwise
            // the service is null and the defaults apply.
            return new UITypeDescriptorInfos(
                context.Instance as IUITypeDescriptorEditService,
                context.PropertyDescriptor
                );
        }
        /// <summary>
        /// Information about services.;
        /// </summary>
        public class UITypeDescriptorInfos {
            private IUITypeDescriptorEditService m_svc;
            private PropertyDescriptor m_pd;
            
            internal UITypeDescriptorInfos(IUITypeDescriptorEditService svc, PropertyDescriptor pd) {
                this.m_svc = svc;
                this.m_pd = pd;
            }

            /// <summary>
            /// The type descriptor.;
            /// </summary>
            public UITypeDescriptor UITypeDescriptor {
                get {
                    // Without a service, the global default descriptor is used.
                    if (m_svc == null) return UITypeDescriptor.Default;
                    return m_svc.GetUITypeDescriptor(m_pd);
                }
            }

            /// <summary>
            /// The available values for the value that is being edited.;
            /// </summary>
            public IEnumerable<BriveVik.Common.ComponentModel.ILTComponent> AvailableValues {
                get {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // directly.
                    if (m_svc == null) return new BriveVik.Common.ComponentModel.ILTComponent[] { };
                    return m_svc.GetStandardValues(m_pd);
                }
            }

            /// <summary>
            /// Returns the standard values for the value that is being
            /// edited, in a form that can be returned from
            /// <see cref="System.ComponentModel.TypeConverter.GetStandardValues(ITypeDescriptorContext)"/>.
            /// </summary>
            public System.ComponentModel.TypeConverter.StandardValuesCollection StandardValues {
                get {
                    // Copies the values into a list, because StandardValuesCollection takes an
                    // ICollection.
                    if (m_svc == null) return new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<object>());
                    return new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<object>(m_svc.GetStandardValues(m_pd)));
                }
            }
        }
    }
}
