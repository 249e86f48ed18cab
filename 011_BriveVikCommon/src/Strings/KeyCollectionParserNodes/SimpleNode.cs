/*
 * Matches a single value either as an exact key or as a key prefix, depending on the flag fixed at
 * construction from the parser's AllowPrefixes. Only exact-match nodes can list their key.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    class SimpleNode : Node, IKeyCollectionParserEnumerator
    {
        public string Prefix { get; set; }
        public bool AllowPrefixes { get; private set; }

        public SimpleNode(bool allowPrefixes)
        {
            AllowPrefixes = allowPrefixes;
        }

        public override bool Contains(string key)
        {
            if (!AllowPrefixes)
            {
                // Exact mode compares ordinally through object.Equals, so "ab" does not match
                // "AB".
                return object.Equals(key, Prefix);
            }
            return StartsWith(key, Prefix);
        }

        /// <summary>
        /// Compares character by character, so the prefix "12" matches "123" but not "1"; a null
        /// key never matches.
        /// </summary>
        static private bool StartsWith(string value, string prefix)
        {
            if (value == null || prefix.Length > value.Length)
            {
                return false;
            }

            for (int i = 0; i < prefix.Length; i++)
            {
                if (value[i] != prefix[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prefix is padded or cut to the key's length before comparing, using the
        /// culture-sensitive string comparison. IntervalNode reads the sign of the result to tell
        /// whether the bound lies below or above the key.
        /// </summary>
        public int CompareTo(string key)
        {
            string n = GetWithLength(Prefix, key.Length);
            return n.CompareTo(key);
        }

        bool IKeyCollectionParserEnumerator.CanEnumKeys()
        {
            return !AllowPrefixes;
        }

        IEnumerable<string> IKeyCollectionParserEnumerator.EnumKeys()
        {
            if (!AllowPrefixes)
            {
                yield return Prefix;
            }
        }
    }
}
