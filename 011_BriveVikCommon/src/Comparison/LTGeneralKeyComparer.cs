/*
 * Compares and hashes mixed key values. Nulls come first, then DBNull. Doubles and ints compare
 * natively, and other same-typed IComparable values use their own CompareTo. Strings of digits
 * only compare as whole numbers, ignoring leading zeros. Anything else goes through LTKeyComparer
 * on its ToString text. The hash and GetNormalizedString trim, lowercase and drop leading zeros,
 * so values that Compare treats as equal, such as "007" and "7", also hash alike.
 */
using BriveVik.Common.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Comparison
{
    public class LTGeneralKeyComparer : IComparer, IComparer<object>, IEqualityComparer, IEqualityComparer<object>
    {
        public static LTGeneralKeyComparer Instance = new LTGeneralKeyComparer();

        /// <summary>
        /// An empty string has no non-digit, so it counts as digits only.
        /// </summary>
        public static bool NurZiffern(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (c.CompareTo('9') > 0 || c.CompareTo('0') < 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Für den Vergleich von Bandnummern oder PIs
        /// </summary>
        private static int QuickCompareGanzzahlStrings(string s1, string s2, out bool validResult)
        {
            validResult = false;
            if (!NurZiffern(s1) || !NurZiffern(s2))
                return 0;
            int p1 = 0;
            int p2 = 0;
            validResult = true;
            while (p1 < s1.Length && s1[p1] == '0') p1++;
            while (p2 < s2.Length && s2[p2] == '0') p2++;
            // After skipping leading zeros the longer digit run is the larger number, e.g. "007"
            // vs "10" leaves lengths 1 and 2, giving -1; "000" and "" both leave length 0 and
            // compare equal.
            var lenDif = (s1.Length - p1).CompareTo((s2.Length - p2));
            if (lenDif != 0) return lenDif;
            // Equal significant lengths let a plain character comparison from the left decide,
            // since '0'..'9' sort in numeric order.
            while (p1 < s1.Length && p2 < s2.Length)
            {
                var c1 = s1[p1];
                var c2 = s2[p2];
                var comp = c1.CompareTo(c2);
                if (comp != 0) return comp;
                p1++;
                p2++;
            }
            if (p1 != s1.Length || p2 != s2.Length)
                throw new Exception("Fehler in der Implementierung von QuickCompareGanzzahlStrings");
            return 0;
        }

        #region IComparer<object> Members

        /// <summary>
        /// Checked in order: null, DBNull, double pair, int pair, same-typed non-string
        /// IComparable, digit-only strings, then case-insensitive text with numeric strings first
        /// via LTKeyComparer.
        /// </summary>
        public int Compare(object a, object b)
        {
            if (a == null)
                if (b == null) return 0;
                else return -1;
            if (b == null) return 1;
            if (a is DBNull)
                if (b is DBNull) return 0;
                else return -1;
            if (b is DBNull) return 1;
            if ((a is double) && (b is double))
                return ((double)a).CompareTo(b);
            if ((a is int) && (b is int))
                return ((int)a).CompareTo(b);

            // Strings are excluded here so that digit strings reach the numeric comparison below
            // instead of String.CompareTo.
            if (!(a is string) && (a is IComparable) && a.GetType() == b.GetType())
                return ((IComparable)a).CompareTo(b);

            if ((a is string) && (b is string))
            {
                bool validResult;
                var res = QuickCompareGanzzahlStrings((string)a, (string)b, out validResult);
                if (validResult)
                    return res;
            }

            if ((a is DBNull) && !(b is DBNull))
                TraceHelper.Assert(LTKeyComparer.Instance.Compare(a.ToString(), b.ToString()) == -1, false);
            if ((b is DBNull) && !(a is DBNull))
                TraceHelper.Assert(LTKeyComparer.Instance.Compare(a.ToString(), b.ToString()) == 1, false);
            return LTKeyComparer.Instance.Compare(a.ToString(), b.ToString());
        }

        #endregion IComparer<object> Members

        #region IEqualityComparer<object> Members

        /// <summary>
        /// All-zero and blank strings hash to this value, matching Compare, which treats "0", "000"
        /// and "" as the same number.
        /// </summary>
        private static readonly int Hash0 = "0".GetHashCode();

        private static int GetNormalizedHashCode(object obj)
        {
            // Fixed sentinels keep null and DBNull apart from each other. Non-strings hash their
            // ToString text unchanged.
            if (obj == null) return int.MinValue;
            if (obj is DBNull) return int.MinValue + 1;
            if (!(obj is string)) return obj.ToString().GetHashCode();
            var s = (string)obj;
            return GetNormalizedHashCodeOpt(s);
        }

        /// <summary>
        /// Strips spaces at both ends, lowercases, and drops leading '0' characters before hashing,
        /// e.g. " 0042 " hashes as "42" and "0AB" as "ab".
        /// </summary>
        private static int GetNormalizedHashCodeOpt(string s)
        {
            bool allZero = true;
            int start = 0;
            for (; start < s.Length; start++)
            {
                if (s[start] != ' ') break;
            }
            int end = s.Length - 1;
            for (; end >= start; end--)
            {
                if (s[end] != ' ')
                    break;
            }

            var theSpan = new char[(end - start) + 1];
            int length = 0;
            int nonZeroStart = 0;
            for (int i = start; i <= end; i++)
            {
                var c = s[i];
                var cL = char.ToLowerInvariant(c);
                allZero &= (c == '0');
                // nonZeroStart follows the end of the leading-zero run: for "0042" it is 1, then
                // 2, and stops moving at '4', so the kept text starts at index 2.
                if (allZero)
                {
                    nonZeroStart = length + 1;
                }
                theSpan[length++] = cL;
            }
            // A string that is empty, or empty once spaces are trimmed, also lands here, because
            // allZero starts true and no character clears it.
            if (allZero)
            {
                return Hash0;
            }

            string res = null;
            if (nonZeroStart > 0)
            {
                res = new string(theSpan, nonZeroStart, length - nonZeroStart);
            }
            else
            {
                res = new string(theSpan);
            }
            return res.GetHashCode();
        }

        public int GetHashCode(object obj)
        {
            return GetNormalizedHashCode(obj);
        }

        /// <summary>
        /// Differing normalized hashes rule out equality cheaply. Otherwise Compare decides, so
        /// equal hashes alone never make two values equal.
        /// </summary>
        public bool Equals(object a, object b)
        {
            if (GetNormalizedHashCode(a) != GetNormalizedHashCode(b))
                return false;
            return 0 == Compare(a, b);
        }

        #endregion IEqualityComparer<object> Members

        /// <summary>
        /// Builds a canonical form for keys: DBNull.Value for null or DBNull, trailing spaces cut,
        /// and lowercased text. Digit-only strings lose their leading zeros, e.g. "0070" becomes
        /// "70" and "000" becomes "0", while "" stays "".
        /// </summary>
        public static object GetNormalizedString(object obj)
        {
            if (obj == null || obj is DBNull)
                return DBNull.Value;
            if (!(obj is string))
                return obj.ToString().TrimEnd().ToLowerInvariant();
            var s = (string)obj;
            s = s.TrimEnd(' ');
            if (!NurZiffern(s))
                return s.ToLowerInvariant();
            var s2 = s.TrimStart('0');
            if (s2.Length > 0) return s2;
            if (s.Length == 0) return s;
            return "0";
        }

        #region IComparer<object> Members

        int IComparer<object>.Compare(object a, object b)
        {
            return Compare(a, b);
        }

        #endregion IComparer<object> Members
    }

    public static class LTGeneralKeyComparerExtension
    {
        /// <summary>
        /// Geht nur, wenn der Key null oder ansonsten string ist
        /// </summary>
        public static IEnumerable<object> OrderByLTGeneralKeyComparer(this IEnumerable<object> e)
        {
            return e.OrderByLTGeneralKeyComparer(k => k);
        }

        /// <summary>
        /// Geht nur, wenn der Key null oder ansonsten string ist
        /// </summary>
        private static IEnumerable<object> OrderByLTGeneralKeyComparer(this IEnumerable<object> e, Func<object, object> keySelector)
        {
            return e.OrderBy(keySelector, LTGeneralKeyComparer.Instance);
        }
    }
}
