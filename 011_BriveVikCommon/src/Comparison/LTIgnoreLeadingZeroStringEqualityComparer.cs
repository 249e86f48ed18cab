/*
 * Tests strings for equality while ignoring leading '0' characters, so "007" equals "7", and "000"
 * equals "" because both trim to empty. Non-generic calls turn each argument into its ToString
 * text first, with null kept as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class LTIgnoreLeadingZeroStringEqualityComparer : IEqualityComparer, IEqualityComparer<string>
    {
		public static LTIgnoreLeadingZeroStringEqualityComparer Instance = new LTIgnoreLeadingZeroStringEqualityComparer();

		private static string TrimLeadingZeros(string s)
		{
			if (string.IsNullOrEmpty (s))
				return s;
			if (s [0] != '0') 
			    return s;
			return s.TrimStart ('0');
		}

        #region IEqualityComparer<string> Members
        public bool Equals(string a, string b)
		{
			// Two nulls are equal; a single null never equals any string, not even an empty one.
			if (a == null && b == null)
				return true;

			if (a == null || b == null)
				return false;
			
			return object.Equals(TrimLeadingZeros(a), TrimLeadingZeros(b));
        }

        /// <summary>
        /// Null hashes to 0, and other strings hash their text without leading zeros, so strings
        /// that Equals accepts share a hash.
        /// </summary>
        public int GetHashCode(string s)
        {
            if (s == null)
                return 0;
			return TrimLeadingZeros (s).GetHashCode();
        }
        #endregion

        private static string ToString(object o)
        {
            if (o != null)
                return o.ToString();
            return null;
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            return Equals(ToString(x), ToString(y));
        }

        int IEqualityComparer.GetHashCode(object obj)
        {
            return GetHashCode(ToString(obj));
        }
    }
}
