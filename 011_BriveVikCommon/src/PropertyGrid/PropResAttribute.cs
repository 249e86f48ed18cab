using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

using BriveVik.Common.Logging;

namespace BriveVik.Common.PropertyGrid
{
    public class CategoryResAttribute : System.ComponentModel.CategoryAttribute
    {
        private bool m_bResourceResolved;
        private Type m_tReolvedForType;
        private string m_sResourceName;
        private int m_nLeadingTabs;

        #region Construction

        /// <summary>
        /// Constructor to be called by the class with the partial class including the
        /// designer attributes.
        /// </summary>
        /// <param name="tClass"></param>
        /// <param name="resMember"></param>
        public CategoryResAttribute(System.Type tClass, string resMember): base(Convert(tClass,resMember))
        {
            // Resolved at construction, so GetCategory returns the base category text unchanged.
            m_bResourceResolved = true;
        }

        /// <summary>
        /// Constructor which delays resolving the string if the type is not known at compile time.
        /// </summary>
        /// <param name="resource"></param>
        public CategoryResAttribute(string resource): base(resource)
        {
            m_sResourceName = resource;
        }

        public CategoryResAttribute(string resource, int nLeadingTabs)
            : base(resource)
        {
            m_sResourceName = resource;
            m_nLeadingTabs = nLeadingTabs;
        }

        #endregion

        /// <summary>
        /// Helper function to add leading Tabs to CategoryName.
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="nLeadingTabs"></param>
        /// <returns></returns>
        public static string ApplyLeadingTabs(string categoryName, int nLeadingTabs)
        {
            if (nLeadingTabs > 0)
            {
                // Leading tabs sort a category earlier in the grid while staying invisible; two
                // tabs give "\t\tName".
                categoryName = new string('\t', nLeadingTabs) + categoryName;
            }
            return categoryName;
        }

        public string GetCategory(System.Type componentType)
        {
            if(m_bResourceResolved)
            {
                return Category;
            }

            // The stored Category holds the resource name until resolved for a component type.
            string res = LTPropertyResAttribute.GetResource(componentType,Category) ;
            if (string.IsNullOrEmpty(res))
            {
                // Unresolved names are shown prefixed with asterisks so missing resources stand
                // out, and resolution is retried next call.
                return "**** " + Category;
            }
            res = ApplyLeadingTabs(res, m_nLeadingTabs);
            if(!string.IsNullOrEmpty(res))
            {
                // The resolved text is written into the base attribute's private field so Category
                // returns it afterwards; if the field is absent, the text is returned but
                // recomputed each call.
                FieldInfo fi = typeof(CategoryAttribute).GetField("categoryValue", BindingFlags.Instance | BindingFlags.NonPublic);
                if(fi != null)
                {
                    try
                    {
                        fi.SetValue(this, res);
                        m_bResourceResolved = true;
                        m_tReolvedForType = componentType;
                    }
                    catch(Exception ex)
                    {
                        TraceHelper.TraceError(ex,true);
                    }
                }
            }
            return res;
        }

        public int LeadingTabs
        {
            get { return m_nLeadingTabs; }
        }

        /// <summary>
        /// Position of the category among the categories of the object (lower comes first).
        /// </summary>
        public int Order { get; set; }

        private static string Convert(System.Type tClass, string resMember)
        {
            try
            {
                // Expects a non-public static property; a missing one throws inside the try and
                // falls back to the marked name.
                PropertyInfo pi = tClass.GetProperty(resMember, BindingFlags.NonPublic | BindingFlags.Static);
                string s = pi.GetValue(null, null).ToString();
                return s;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex,true);
            }
            return "**** " + resMember;
        }
    }

    /// <summary>
    /// This class may be used to specify the name of the default resource class to be used.
    /// For purposes of backwards compatibility this attribute is optional. If the resource
    /// name for a property is determined and this attribute was not found on the component
    /// type the legacy behavior is to look in the Resources.UserInterface class.
    /// </summary>
    public class DefaultResourceClass : System.Attribute
    {
        private string m_sDefResClass;

        public DefaultResourceClass(string defResClass)
        {
            m_sDefResClass = defResClass;
        }
        public DefaultResourceClass(System.Type tResClass)
        {
            // The assembly-qualified name lets the class be found again across assemblies.
            m_sDefResClass = tResClass.AssemblyQualifiedName;
        }
        public string ClassName
        {
            get{return m_sDefResClass;}
        }

        public static string GetClassName(Type t)
        {
            if (t == null)
            {
                return null;
            }
            object[] atts = t.GetCustomAttributes(typeof(DefaultResourceClass), false);
            if (atts == null || atts.Length < 1)
            {
                return null;
            }
            // Only the first attribute is used, and inherited ones are not considered.
            DefaultResourceClass cls = atts[0] as DefaultResourceClass;
            return cls.ClassName;
        }
    }
}
