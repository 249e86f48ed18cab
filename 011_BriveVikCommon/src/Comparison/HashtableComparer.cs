/*
 * Orders Hashtables: null and empty tables count as equal and smallest, a smaller Count sorts
 * first, and tables of equal Count give 0 only when every key of x maps to an equal value in y.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Comparison
{
    public class HashtableComparer : IComparer<Hashtable>
    {
        public static int CompareHashtables(Hashtable x, Hashtable y)
        {
            if ((x == null || x.Count == 0) && (y == null || y.Count == 0)) return 0;
            if (x == null || x.Count == 0) return -1;
            if (y == null || y.Count == 0) return 1;
            if (x.Count != y.Count) return x.Count.CompareTo(y.Count);
            foreach (var key in x.Keys)
            {
                var xValue = x[key];
                object yValue = null;
                try
                {
                    yValue = y[key];
                }
                catch { return -1; }
                // A differing value, or a lookup that throws, gives -1 no matter which side would
                // be larger, so past the count check the result only tells equal from unequal.
                if (!object.Equals(xValue, yValue)) return -1;
            }
            return 0;
        }

        #region IComparer<Hashtable> Members

        public int Compare(Hashtable x, Hashtable y)
        {
            return CompareHashtables(x, y);
        }

        #endregion IComparer<Hashtable> Members
    }
}
