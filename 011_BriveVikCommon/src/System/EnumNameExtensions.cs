using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System
{
    public static class EnumNameExtensions
    {
        private static readonly Dictionary<Type, Dictionary<object, string>> s_declaredNames = new Dictionary<Type, Dictionary<object, string>>();

        /// <summary>
        /// The name of the first member (in declaration order) that has this value. Several names
        /// of one value (aliases) make Enum.ToString return any of them; stored files need the
        /// same name every time. A combination of flags that no member has falls back to
        /// ToString.
        /// </summary>
        public static string ToDeclaredName(this Enum value)
        {
            if (value == null)
                return null;

            Type t = value.GetType();
            Dictionary<object, string> names;
            lock (s_declaredNames)
            {
                if (!s_declaredNames.TryGetValue(t, out names))
                {
                    names = new Dictionary<object, string>();
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
                    {
                        object v = fi.GetValue(null);
                        if (!names.ContainsKey(v))
                            names.Add(v, fi.Name);
                    }
                    s_declaredNames.Add(t, names);
                }
            }

            string name;
            return names.TryGetValue(value, out name) ? name : value.ToString();
        }
    }
}
