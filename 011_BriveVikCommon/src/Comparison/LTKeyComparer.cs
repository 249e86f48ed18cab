/*
 * Orders strings: null first, then strings that double.TryParse reads, in numeric order, then all
 * others compared char by char case-insensitively, where trailing whitespace doesn't count. Equals
 * reuses Compare, so "1.0" equals "1", and "abc " equals "ABC".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Comparison
{
    public class LTKeyComparer : IComparer<string>, IEqualityComparer<string>
    {
        public static LTKeyComparer Instance = new LTKeyComparer();

        private int InternalCompareEx(string a, string b)
        {
            // Characters are lowercased one at a time and compared by code. Past the shorter
            // length, the longer string is greater only if its tail holds a non-whitespace
            // character.
            var minLen = Math.Min(a.Length, b.Length);
            for (int i = 0; i < minLen; i++)
            {
                var c1 = char.ToLowerInvariant(a[i]);
                var c2 = char.ToLowerInvariant(b[i]);
                var diff = c1.CompareTo(c2);
                if (diff != 0) return diff;
            }
            for (int i = minLen; i < a.Length; i++)
                if (!char.IsWhiteSpace(a, i)) return 1;
            for (int i = minLen; i < b.Length; i++)
                if (!char.IsWhiteSpace(b, i)) return -1;
            return 0;
        }

        #region IComparer<string> Members

        public int Compare(string a, string b)
        {
            if (a == null)
                if (b == null) return 0;
                else return -1;
            if (b == null) return 1;
            double x1, y1;
            bool isX1 = double.TryParse(a, out x1);
            bool isY1 = double.TryParse(b, out y1);
            // A numeric string sorts before any non-numeric one, e.g. "10" < "a".
            if (isX1 && !isY1) return -1;
            if (!isX1 && isY1) return 1;
            if (!isX1 && !isY1) return InternalCompareEx(a, b);
            return x1.CompareTo(y1);
        }

        #endregion IComparer<string> Members

        #region IEqualityComparer<string> Members

        public bool Equals(string x, string y)
        {
            return 0 == Compare(x, y);
        }

        public int GetHashCode(string obj)
        {
            if (string.IsNullOrEmpty(obj)) return 0;
            double myVal;
            // Numeric strings hash to their value truncated to int, so "1", "1.0" and "1.5" share
            // hash 1; this stays consistent with Equals, since equal values truncate alike.
            if (double.TryParse(obj, out myVal)) return (int)myVal;
            if (obj != null)
                obj = obj.ToLowerInvariant().TrimEnd();
            return obj.GetHashCode();
        }

        #endregion IEqualityComparer<string> Members
    }
}
