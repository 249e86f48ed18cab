/*
 * Sets a property, found by its display name, on one object or on several, after converting the
 * given value to the property's type. ChangeValue first tries the property's TypeConverter,
 * passing a minimal context that names the object and descriptor, and falls back to
 * Convert.ChangeType. GetPropertyOwners lists the distinct objects that own an object's
 * properties, which can differ from the object when a custom descriptor reports nested owners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Common.Utilities;
// ReSharper disable InconsistentNaming

namespace BriveVik.Common.PropertyGrid
{
    public static class PropertyHelper
    {
        /// <summary>
        /// Minimal context that gives converters the instance and descriptor, offers no services
        /// and ignores change notifications.
        /// </summary>
        private class TypeDescriptorContext : ITypeDescriptorContext
        {
            private object m_instance;
            private PropertyDescriptor m_propertyDescriptor;
            #region Implementation of IServiceProvider

            public object GetService(Type serviceType)
            {
                return null;
            }

            #endregion
            #region Implementation of ITypeDescriptorContext

            public IContainer Container
            {
                get
                {
                    var component = this.Instance as IComponent;
                    if(component == null) return null;
                    // A component that is not sited has a null Site, so it has no container.
                    return component.Site == null ? null : component.Site.Container;
                }
            }

            public object Instance
            {
                get { return m_instance; }
                set { m_instance = value; }
            }

            public void OnComponentChanged()
            { }

            public bool OnComponentChanging()
            {
                return false;
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get { return m_propertyDescriptor; }
                set { m_propertyDescriptor = value; }
            }

            #endregion
        }

        /// <summary>
        /// Throws when no property has the given display name, and conversion or setter exceptions
        /// pass to the caller.
        /// </summary>
        public static void SetPropertyValue(object obj, string propertyDescription, object value)
        {
            var pd = obj.GetPropertyDescriptorByDisplayName(propertyDescription) ;
            if(pd != null)
            {
                var realvalue = ChangeValue(value, obj, pd);
                pd.SetValue(obj, realvalue);
            }
            else
            {
                throw new Exception("Property not found");
            }
        }

        /// <summary>
        /// Every per-object failure is swallowed, so this throws only when no object accepted the
        /// value, including an empty array.
        /// </summary>
        public static void SetListPropertyValue(object[] objList, string propertyDescription, object value)
        {
            int count = 0;
            foreach(var obj in objList)
            {
                try
                {
                    SetPropertyValue(obj, propertyDescription, value);
                    count++;
                }
                catch { } ;
            }
            if(count == 0)
            {
                throw new Exception("Property not found");
            }
        }

        /// <summary>
        /// For example, the string "12" for an int property goes through Int32Converter and returns
        /// 12. A null value throws inside the try, so it reaches Convert.ChangeType directly.
        /// </summary>
        public static object ChangeValue(object value, object obj, PropertyDescriptor pd)
        {
            try
            {
                object realvalue = null;
                var tyc = new TypeDescriptorContext();
                tyc.Instance = obj;
                tyc.PropertyDescriptor = pd;
                if(pd.Converter != null && pd.Converter.CanConvertFrom(value.GetType()))
                    realvalue = pd.Converter.ConvertFrom(tyc, CultureInfo.CurrentUICulture, value);
                // A converter result is returned only if it is non-null and matches the property
                // type, otherwise Convert.ChangeType is tried, and its exceptions are not caught.
                if(realvalue != null)
                    if(TypeHelpers.MatchType( realvalue.GetType(), pd.PropertyType))
                    return realvalue;
            }
            catch { }
            return Convert.ChangeType(value, pd.PropertyType);
        }

        /// <summary>
        /// Owners are compared with Contains, so one owner reported for several properties appears
        /// once, in first-seen order.
        /// </summary>
        public static IList<object> GetPropertyOwners(object obj)
        {
            var owners = new List<object>();
            var ctd = TypeDescriptor.GetProvider(obj).GetTypeDescriptor(obj);

            foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(obj))
            {
                var owner = ctd.GetPropertyOwner(pd);
                if(!owners.Contains(owner))
                {
                    owners.Add(owner);
                }
            }

            return owners;
        }
    }
}

/// <summary>
/// The type description provider has to implement this, because
/// LtPropertySpecTypeDescriptor.GetProperties casts its provider to it.
/// </summary>
internal interface IPropertyDescriptorCache
{
    PropertyDescriptorCollection GetCache();
}
