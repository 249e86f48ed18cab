/*
 * Marks properties whose values are shown as nested objects and carries per-property options: an
 * optional filter of attribute types, a display condition string, a follow flag and a
 * parent-category flag. HideProperty uses the filter to decide which child property descriptors to
 * drop, and AttributesFilter turns the filter types into attribute instances. The static
 * IsLtNestedProperty overloads detect the attribute on a PropertyInfo or a PropertyDescriptor, and
 * IsLtNestedPropertyUseCache sends the PropertyInfo check through a PropertyAttributeCache created
 * on first use. CheckCondition hands the condition string to LTPropertyAttribute.CheckCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;


namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Supports nested objects. Make the same class as LTComponent.
    /// </summary>
    public class LtNestedObjectAttribute : Attribute
    {
        public LtNestedObjectAttribute()
        {
        }
        /// <summary>
        /// The filter holds attribute types: a child property is kept when it carries an attribute
        /// assignable to any of them, as HideProperty checks.
        /// </summary>
        public LtNestedObjectAttribute(Type[] attributesFilter)
        {
            m_attributesFilter = attributesFilter;
        }

        public bool ApplyParentCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to true; the class only stores and returns it.
        /// </summary>
        private bool m_bFollow = true;
        public bool Follow
        {
            get
            {
                return m_bFollow;
            }
            set
            {
                m_bFollow = value;
            }
        }

        private string m_condition;
        public string Condition
        {
            get
            {
                return m_condition;
            }
            set
            {
                m_condition = value;

            }
        }

        private Type[] m_attributesFilter;
        protected bool m_bCategoryIsResource;

        public Attribute[] AttributesFilter
        {
            get
            {
                // Returns null, not an empty array, when no filter types were given.
                if (m_attributesFilter == null || m_attributesFilter.Length == 0)
                {
                    return null;
                }

                List < Attribute > attList = new List<Attribute>();
                foreach (Type t in m_attributesFilter)
                {
                    // Each type is created through its parameterless constructor. A type that
                    // throws is skipped silently. A type that is not an Attribute adds a null
                    // entry, because the 'as' cast yields null.
                    try
                    {
                        Attribute att = Activator.CreateInstance(t) as Attribute;
                        attList.Add(att);
                    }
                    catch
                    {
                    }
                }

                return attList.ToArray();

            }
        }

        /// <summary>
        /// With no filter set, nothing is hidden. With a filter, a descriptor with no attributes is
        /// hidden. Otherwise it is shown as soon as one of its attributes is an instance of any
        /// filter type. Example: with the filter {BrowsableAttribute}, a property carrying a
        /// BrowsableAttribute stays and one carrying only a DescriptionAttribute is hidden.
        /// </summary>
        internal bool HideProperty(System.ComponentModel.PropertyDescriptor pd)
        {
            if (m_attributesFilter == null || m_attributesFilter.Length == 0)
            {
                return false;
            }

            if (pd.Attributes == null || pd.Attributes.Count == 0)
            {
                return true;
            }

            foreach (Attribute att in pd.Attributes)
            {
                foreach (Type t in m_attributesFilter)
                {
                    if (t.IsAssignableFrom(att.GetType()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Created on the first call of IsLtNestedPropertyUseCache, wrapping the PropertyInfo
        /// overload of IsLtNestedProperty.
        /// </summary>
        private static PropertyAttributeCache s_ltNestedPropCache;


        public static bool IsLtNestedProperty(PropertyInfo pi)
        {
            if (pi == null)
            {
                return false;
            }

            // The inherit flag is true, so the attribute also counts when it is declared on an
            // overridden base property.
            object[] attrs = pi.GetCustomAttributes(typeof(LtNestedObjectAttribute), true);

            if (attrs == null || attrs.Length == 0)
            {
                return false;
            }

            return true;
        }
        public static bool IsLtNestedProperty(PropertyDescriptor pd)
        {
            if (pd == null)
            {
                return false;
            }

            // The cast matches LtNestedObjectAttribute and any subclass of it.
            foreach (Attribute att in pd.Attributes)
            {
                if ((att as LtNestedObjectAttribute) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsLtNestedPropertyUseCache(PropertyInfo pi)
        {
            if (s_ltNestedPropCache == null)
            {
                s_ltNestedPropCache = new PropertyAttributeCache(new PropertyAttributeCache.PropertyInfoCheck(LtNestedObjectAttribute.IsLtNestedProperty));
            }

            return s_ltNestedPropCache.Check(pi);

        }

        /// <summary>
        /// A null attribute or component yields Show, so a property without condition data is
        /// displayed.
        /// </summary>
        public static LTPropertyAttribute.PropertyStates CheckCondition(LtNestedObjectAttribute prop, object component)
        {
            if (prop == null || component == null)
            {
                return LTPropertyAttribute.PropertyStates.Show;
            }

            return LTPropertyAttribute.CheckCondition(prop.Condition, component);

        }

    }

    public class ShowNestedPropertyAlwaysAttribute : Attribute
    {
        public ShowNestedPropertyAlwaysAttribute()
        {
        }
    }
}
