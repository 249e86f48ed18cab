/*
 * A variant of LTPropertyAttribute whose name and description strings are resource keys. A key is
 * resolved through the class named by DefaultResourceClass on the component type: that class's
 * static string property of the same name gives the text. If a type has no such class or key, the
 * search repeats on its base type, up to the root. A name that cannot be resolved is shown after a
 * marker of asterisks; a description that cannot be resolved is returned as null.
 */
using System;
using System.Reflection;

namespace BriveVik.Common.PropertyGrid
{
    public class LTPropertyResAttribute : LTPropertyAttribute
    {
        public LTPropertyResAttribute()
        {
        }

        /// <summary>
        /// The description key is null here, so GetUserDisplayDescription finds nothing and the
        /// property descriptor uses the wrapped descriptor's description.
        /// </summary>
        public LTPropertyResAttribute(string sNameResource)
            : base(sNameResource, null)
        {
        }

        public LTPropertyResAttribute(string sNameResource, string sDescriptionResource)
            : base(sNameResource, sDescriptionResource)
        {
        }

        #region GetResource functions
        /// <summary>
        /// Type.GetType first tries the plain class name and then the name qualified with the
        /// component's assembly. Any exception during the lookup is ignored, and the search moves
        /// on to the base type. For example, a type whose resource class lacks the key, deriving
        /// from a type whose resource class has it, gets the base type's text.
        /// </summary>
        public static string GetResource(Type componentType, string resourceName)
        {
            if (String.IsNullOrEmpty(resourceName)) return null;
            
            string res_class_name = GetResourceNamespace(componentType);
            if (!String.IsNullOrEmpty(res_class_name))
            {
                try
                {
                    Type t = Type.GetType(res_class_name);
                    if (t == null && componentType != null)
                    {
                        res_class_name = String.Format("{0},{1}",
                            res_class_name, componentType.Assembly.FullName);
                        t = Type.GetType(res_class_name);
                    }
                    PropertyInfo pi = t.GetProperty(resourceName,
                        BindingFlags.NonPublic | BindingFlags.Public |
                        BindingFlags.Static);
                    if (pi != null)
                        return ((string)pi.GetValue(null));
                }
                catch { }   // ignoriere evtl. Fehler
            }
            // Versuche in Typen davor
            if (componentType.BaseType == null)
                return null;
            return GetResource(componentType.BaseType, resourceName);
        }

        /// <param name="componentType">
        /// Typ des Objektes. Es wird nach Attributen DefaultResourceClass 
        /// geschaut.
        /// </param>
        public static string GetResourceNamespace(Type componentType)
        {
            if (componentType == null)
                return null;
            // Only an attribute declared directly on this type is read (inherit false);
            // GetResource does the walk up the hierarchy.
            if (componentType.IsDefined(typeof(DefaultResourceClass), false))
            {
                DefaultResourceClass app = componentType.GetCustomAttributes(
                    typeof(DefaultResourceClass), false)[0] as DefaultResourceClass;
                if (app == null)
                    return null;
                return app.ClassName;
            }
            return null;
        }

        public override string GetUserDisplayName(Type componentType)
        {
            string name = GetResource(componentType, UserDisplayName);
            // The asterisk prefix makes an unresolved key stand out in the grid, with the raw key
            // shown after it.
            if (String.IsNullOrEmpty(name))
                return "**** " + base.GetUserDisplayName(componentType);
            return name;
        }

        public override string GetUserDisplayDescription(Type componentType)
        {
            string desc = GetResource(componentType, UserDisplayDescription);
            return desc;
        }
        #endregion GetResource functions

        public override string Category
        {
            get
            {
                return base.Category;
            }
            set
            {
                base.Category = value;
            }
        }
    }
}
