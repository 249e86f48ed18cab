/*
 * Extension helpers read a property-grid context and return the UI type descriptor and selectable
 * values that the edited instance supplies. When the instance does not implement
 * IUITypeDescriptorEditService, or there is no context, each property returns a default:
 * UITypeDescriptor.Default or an empty collection. The service is asked anew on every property
 * read, with the context's property descriptor.
 */
using BriveVik.Common.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace BriveVik.Common.UIElements
{
    public static class UITypeDescriptorEditServiceHelper
    {
        public static UITypeDescriptorInfos GetUITypeDescriptorInfos(this ITypeDescriptorContext context)
        {
            if (context == null)
            {
                // A null context gives an info object whose properties all return defaults.
                return new UITypeDescriptorInfos(null, null);
            }
            else
            { 
                // An instance that does not implement the service leaves the service null, which
                // also leads to the defaults.
                return new UITypeDescriptorInfos(context.Instance as IUITypeDescriptorEditService, context.PropertyDescriptor);
            }
        }

        public class UITypeDescriptorInfos
        {
            private IUITypeDescriptorEditService m_svc;
            private PropertyDescriptor m_pd;

            internal UITypeDescriptorInfos(IUITypeDescriptorEditService svc, PropertyDescriptor pd)
            {
                m_svc = svc;
                m_pd = pd;
            }

            public UITypeDescriptor UITypeDescriptor
            {
                get
                {
                    if (m_svc == null)
                    {
                        return BriveVik.Common.UIElements.UITypeDescriptor.Default;
                    }
                    else
                    {
                        // The property descriptor is passed on as is and may be null.
                        return m_svc.GetUITypeDescriptor(m_pd);
                    }
                }
            }

            public IEnumerable<ILTComponent> AvailableValues
            {
                get
                {
                    if (m_svc == null)
                    {
                        return new ILTComponent[] { };
                    }
                    else
                    {
                        return m_svc.GetStandardValues(m_pd);
                    }
                }
            }

            public TypeConverter.StandardValuesCollection StandardValues
            {
                get
                {
                    if (m_svc == null)
                    {
                        return new TypeConverter.StandardValuesCollection(new List<object>());
                    }
                    else
                    {
                        // The values are copied into a list of objects, because
                        // StandardValuesCollection takes a non-generic collection.
                        return new TypeConverter.StandardValuesCollection(new List<object>(m_svc.GetStandardValues(m_pd)));
                    }
                }
            }
        }
    }
}
