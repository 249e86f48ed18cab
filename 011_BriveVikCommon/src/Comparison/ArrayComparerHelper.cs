/*
 * Shared steps for the object[] comparers. CompareNull puts nulls first and returns the sentinel
 * Undefined when both arrays are present. CompareElements compares the common prefix with a given
 * element comparer, and CompareLengths orders by length. Callers chain these steps and decide
 * themselves whether length or content counts first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    internal static class ArrayComparerHelper
    {
        /// <summary>
        /// This value lies outside -1..1, and callers must test against it rather than 0, because 0
        /// already means both arrays are null.
        /// </summary>
        public const int Undefined = 2;

        public static int CompareNull(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            return Undefined;
        }

        public static int CompareElements(object[] x, object[] y, IComparer<object> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            // Stops at the shorter length, so [1, 2] against [1, 2, 3] gives 0; a length
            // difference is left to the caller.
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
            {
                int wert = comparer.Compare(x[i], y[i]);
                if (wert != 0)
                {
                    return wert;
                }
            }
            return 0;
        }

        public static int CompareLengths(object[] x, object[] y)
        {
            return x.Length.CompareTo(y.Length);
        }
    }
}
