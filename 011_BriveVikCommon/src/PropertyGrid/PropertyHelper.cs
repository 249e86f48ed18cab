/*
 * Sets properties by display name, converting the given value to the property's type first.
 * ChangeValue tries the property's TypeConverter with a minimal context object and falls back to
 * Convert.ChangeType. GetPropertyOwners lists the distinct owners behind an object's properties.
 */
using System.ComponentModel;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Globalization;
using BriveVik.Common.Utilities;

namespace BriveVik.Common.PropertyGrid
{
    public static class PropertyHelper
    {
        public static void SetPropertyValue(object obj, string propertyDescription, object value)
        {
            PropertyDescriptor pd = obj.GetPropertyDescriptorByDisplayName(propertyDescription);

            if (pd != null)
            {
                object val = ChangeValue(value, obj, pd);
                pd.SetValue(obj, val);
            }
            else
            {
                throw new Exception("Property not found");
            }
        }

        /// <summary>
        /// Failures on single objects are swallowed, and only the case where no object succeeded
        /// throws. For example, with 3 objects of which 1 accepts the value, the call returns
        /// silently. An empty array always throws.
        /// </summary>
        public static void SetListPropertyValue(object[] objList, string propertyDescription, object value)
        {
            int foundCnt = 0;
            foreach (var obj in objList)
            {
                try
                {
                    SetPropertyValue(obj, propertyDescription, value);
                    foundCnt++;
                }
                catch { }
            }
            if (foundCnt == 0)
            {
                throw new Exception("Property not found");
            }
        }

        /// <summary>
        /// Changes value using o.g. logic.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="obj"></param>
        /// <param name="pd"></param>
        /// <returns></returns>
        public static object ChangeValue(object value, object obj, PropertyDescriptor pd)
        {
            try
            {
                object val = null;
                TypeDescriptorContext context = new TypeDescriptorContext();
                context.Instance = obj;
                context.PropertyDescriptor = pd;

                // A null value makes value.GetType() throw. The catch then sends null on to
                // Convert.ChangeType, which returns null for reference types and throws for value
                // types.
                if (pd.Converter != null && pd.Converter.CanConvertFrom(value.GetType()))
                {
                    // Parsing uses the current UI culture. Under a German UI culture, for example,
                    // the string "1,5" reaches the converter as one and a half.
                    val = pd.Converter.ConvertFrom(context, CultureInfo.CurrentUICulture, value);
                }

                // The converted result is kept only when TypeHelpers.MatchType accepts it against
                // PropertyType. Otherwise, or after any exception, execution falls through.
                if (val != null && TypeHelpers.MatchType(val.GetType(), pd.PropertyType))
                {
                    return val;
                }
            }
            catch
            {
            }
            // This fallback is outside the try, so its exceptions reach the caller.
            return Convert.ChangeType(value, pd.PropertyType);
        }

        #region TypeDescriptorContext

        /// <summary>
        /// A context that only carries the instance and descriptor. It offers no services and
        /// ignores change notifications.
        /// </summary>
        private class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            private object m_instance;

            private PropertyDescriptor m_propertyDescriptor;

            /// <summary>
            /// The container comes from the instance's site, so it is null for non-components and
            /// for unsited components.
            /// </summary>
            public IContainer Container
            {
                get
                {
                    IComponent component = Instance as IComponent;
                    if (component == null)
                    {
                        return null;
                    }
                    return component.Site?.Container;
                }
            }

            public object Instance
            {
                get
                {
                    return m_instance;
                }
                set
                {
                    m_instance = value;
                }
            }

            public void OnComponentChanged()
            {
            }

            public bool OnComponentChanging()
            {
                return false;
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    return m_propertyDescriptor;
                }
                set
                {
                    m_propertyDescriptor = value;
                }
            }


            public object GetService(Type serviceType)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Each property's owner comes from the object's own type descriptor. Duplicates are
        /// removed with Contains, which uses Equals and keeps first-seen order.
        /// </summary>
        public static IList<object> GetPropertyOwners(object obj)
        {
            IList<object> res = new List<object>();
            ICustomTypeDescriptor ctd = TypeDescriptor.GetProvider(obj).GetTypeDescriptor(obj);

            var pdc = TypeDescriptor.GetProperties(obj);
            foreach (PropertyDescriptor pd in pdc)
            {
                var po = ctd.GetPropertyOwner(pd);

                if (!res.Contains(po))
                {
                    res.Add(po);
                }
            }
            return res;
        }

    }

}
