/*
 * Lookup helpers for Hashtable: TryGetValue guards against a null table and missing keys, and
 * HasValue and GetValue build on it to compare a stored value or convert it to T, falling back to
 * a default.
 */
using BriveVik.Common.Conversion;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace System
{
    public static class HashtableExtensions
    {
        public static bool TryGetValue(this Hashtable ht, object key, out object value)
        {
            if (ht != null && ht.ContainsKey(key))
            {
                value = ht[key];
                return true;
            }
            // A null table or missing key yields false with value null, while a key stored with a
            // null value still returns true.
            value = null;
            return false;
        }

        public static bool HasValue(this Hashtable ht, object key, object value)
        {
            object val;
            if (!TryGetValue(ht, key, out val))
                return false;
            // object.Equals also handles a null stored or expected value.
            var eq = object.Equals(val, value);
            return eq;
        }

#pragma warning disable CS8604 // Mögliches Nullverweisargument.
        public static T GetValue<T>(this Hashtable ht, object key, T defaultValue) where T : IConvertible
        {
            object val;
            if (!TryGetValue(ht, key, out val))
            {
                return defaultValue;
            }

            T result = defaultValue;
            
            // A stored value that LTConvert does not convert to T also yields defaultValue.
            if (!LTConvert.TryConvert<T>(val, out result))
            {
                return defaultValue;
            }
            return result;
        }
#pragma warning restore CS8604 // Mögliches Nullverweisargument.
    }
}
