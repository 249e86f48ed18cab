/*
 * Gives a deterministic scrambled order. Numbers that convert to double sort by the sine of their
 * value. Strings and DateTimes sort by the sine of their hash code. Anything else falls back to
 * comparing hash codes. GetRandomIteration uses this to shuffle the indices 0..n-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class WirbelComparer : IComparer, IComparer<object>
    {
        public static WirbelComparer Instance = new WirbelComparer();

        #region IComparer Members

        public int Compare(object x, object y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            if (x is string && y is string)
            {
                // Sine of the hash code spreads similar values across the range -1..1, so their
                // order looks unrelated to their content.
                return (Math.Sin(x.GetHashCode()).CompareTo(Math.Sin(y.GetHashCode())));
            }
            if (x is DateTime && y is DateTime)
            {
                return (Math.Sin(x.GetHashCode()).CompareTo(Math.Sin(y.GetHashCode())));
            }
            if ((x is IComparable) && (y is IComparable) && (x is IConvertible) && (y is IConvertible))
            {
                // A value that fails to convert to double drops back to comparing hash codes.
                double x1, y1;
                try
                {
                    x1 = Convert.ToDouble(x);
                    y1 = Convert.ToDouble(y);
                }
                catch (FormatException) { return x.GetHashCode().CompareTo(y.GetHashCode()); }
                catch (InvalidCastException) { return x.GetHashCode().CompareTo(y.GetHashCode()); }
                catch (OverflowException) { return x.GetHashCode().CompareTo(y.GetHashCode()); }
                return Math.Sin(x1).CompareTo(Math.Sin(y1));
            }
            return x.GetHashCode().CompareTo(y.GetHashCode());
        }

        #endregion IComparer Members

        /// <summary>
        /// The ints are IConvertible, so they sort by sin(i). For nLength 4 the sines are 0, 0.84,
        /// 0.91 and 0.14, giving 0, 3, 1, 2.
        /// </summary>
        public static int[] GetRandomIteration(int nLength)
        {
            var result = new int[nLength];
            for (int i = 0; i < nLength; i++)
                result[i] = i;
            Array.Sort(result, (IComparer)Instance);
            return result;
        }
    }

    /// <summary>
    /// Generic wrapper that boxes both values and hands them to the shared instance.
    /// </summary>
    public class WirbelComparer<T> : System.Collections.Generic.IComparer<T>
    {
        public int Compare(T x, T y)
        {
            return WirbelComparer.Instance.Compare(x, y);
        }
    }
}
