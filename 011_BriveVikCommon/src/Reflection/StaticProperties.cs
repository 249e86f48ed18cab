using System;
using System.Reflection;


namespace BriveVik.Common.Reflection
{
    /// <summary>
    /// Helper class for reading static properties by name, searching the base types as well.
    /// </summary>
    public class StaticProperties
    {
        /// <summary>
        /// Read a static property of a class.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        /// <returns>The value, or null when neither the type nor a base type has the property.</returns>
        public static object GetStaticPropertyValue(Type t, string s)
        {
            PropertyInfo pi = t.GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (pi == null)
            {
                // Walks up the base chain like StaticMethods.GetStaticMethodValue.
                if (t.BaseType != null)
                {
                    return GetStaticPropertyValue(t.BaseType, s);
                }
                return null;
            }
            return pi.GetValue(null, null);
        }
    }
}
