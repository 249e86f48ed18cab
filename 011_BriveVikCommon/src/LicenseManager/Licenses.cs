/*
 * Holds license keys in memory, grouped by a type string, in a single process-wide instance
 * reached through Current. Keys under the empty type are generic, and GetKeys returns them ahead
 * of the requested type's own keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.LicenseManager
{
    public sealed class Licenses
    {
        private Licenses()
        {
        }

        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static readonly Licenses Current = new Licenses();

        /// <summary>
        /// A type's list is created on its first AddKey and stays in the map even after all its
        /// keys are removed.
        /// </summary>
        Dictionary<string, List<string>> m_Keys = new Dictionary<string, List<string>>();

        /// <summary>Empty string as type means generic key.</summary>
        public List<string> GetKeys(string type)
        {
            // Each call returns a new list, so changes made by callers do not reach m_Keys. A null
            // type throws from Dictionary.ContainsKey.
            var lsKeys = new List<string>();
            if (m_Keys.ContainsKey(""))
                lsKeys.AddRange(m_Keys[""]);

            if (m_Keys.ContainsKey(type))
                lsKeys.AddRange(m_Keys[type]);

            return lsKeys;
        }

        /// <summary>Empty string as type means generic key.</summary>
        public void AddKey(string type, string key)
        {
            var lsKeys = new List<string>();
            if (m_Keys.ContainsKey(type))
                lsKeys = m_Keys[type];
            else
                m_Keys.Add(type, lsKeys);

            // A key already stored under the type is ignored, so each list holds distinct keys.
            if (!lsKeys.Contains(key))
                lsKeys.Add(key);
        }

        /// <summary>Empty string as type means generic key.</summary>
        public void RemoveKey(string type, string key)
        {
            var lsKeys = new List<string>();
            // An unknown type, or a key not in the list, leaves everything unchanged.
            if (!m_Keys.ContainsKey(type))
                return;

            lsKeys = m_Keys[type];
            lsKeys.Remove(key);
        }
    }
}
