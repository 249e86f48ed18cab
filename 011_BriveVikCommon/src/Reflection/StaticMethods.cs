using System;
using System.Reflection;


namespace BriveVik.Common.Reflection
{
    /// <summary>
    /// Helper class for invoking static methods by name, searching the base types as well.
    /// </summary>
    public class StaticMethods
    {
        /// <summary>
        /// Call a static method of a class.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static object GetStaticMethodValue(Type t, string s, params object[] args)
        {
            // Only public members are found by GetMethod; the name must match one overload, or
            // GetMethod throws on ambiguity.
            MethodInfo mi = t.GetMethod(s);
            if (mi == null)
            {

                // Walks up the base chain; returns null when no type up to object has the method.
                if (t.BaseType != null)
                {
                    return GetStaticMethodValue(t.BaseType, s, args);
                }
                return null;
            }
            // A null target means the method must be static, otherwise Invoke throws.
            object o = mi.Invoke(null,args);
            return o;
        }
    }
}
