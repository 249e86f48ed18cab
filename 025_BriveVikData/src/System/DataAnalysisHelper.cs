/*
 * Helpers that classify a set of values by content: whether all values are whole numbers, whether
 * any repeat, and whether whole numbers lie close enough together to look like sequential numbers
 * or codes rather than measured quantities. Null and DBNull entries are ignored by AllIntegral and
 * IsNonarithmeticNumber.
 */
namespace System
{
    public static class DataAnalysisHelper
    {
        public static bool IsIntegral(object w)
        {
            bool bRes = false;

            // Only int, uint, short and ushort count as integral by type; long, byte and decimal
            // are always false, even for whole values.
            bRes = w is int || w is uint  ||
                   w is short || w is ushort ;

            if (!bRes)
            {
                if ((w is float || w is double))
                {
                    double d = Convert.ToDouble(w);
                    // Floats and doubles count when they have no fraction: 2.0 gives true, 2.5
                    // gives false, and NaN gives false.
                    bRes = d == Math.Floor(d);
                }
            }

            return bRes;
        }

        public static bool AllIntegral<T>(this System.Collections.Generic.IEnumerable<T> data)
        {
            // Nulls and DBNull are filtered out first; an empty or all-null sequence gives true.
            return System.Linq.Enumerable.All(System.Linq.Enumerable.Where(data, t => t != null && !(t is DBNull)), t => IsIntegral(t));
        }

        public static bool IsUnique<T>(this System.Collections.Generic.IEnumerable<T> data)
        {
            // Uses default equality on the items, so two equal boxed numbers, or two nulls, count
            // as duplicates; an empty sequence is unique.
            Collections.Generic.HashSet<object> dict = new Collections.Generic.HashSet<object>();

            foreach (T item in data)
            {
                if (dict.Contains(item))
                {
                    return false;
                }
                dict.Add(item);
            }

            return true;
        }

        public static bool IsNonarithmeticNumber<T>(this System.Collections.Generic.IEnumerable<T> data)
        {
            // Defaults: 50 percent, and a check limit equal to the item count, which enumerates
            // data a second time.
            return IsNonarithmeticNumber(data, 50, System.Linq.Enumerable.Count(data), 1);
        }

        public static bool IsNonarithmeticNumber<T>(this System.Collections.Generic.IEnumerable<T> data, float fPercent, int nCheckMax, int nDiffCounted)
        {
            // check for T
            if (typeof(T) == typeof(string))
            {
                return true;
            }

            // check for other types
            Collections.Generic.List<double> l = new Collections.Generic.List<double>();

            foreach (T item in data)
            {
                if (!item.IsNullOrDBNull())
                {
                    try
                    {
                        double d = Convert.ToDouble(item);

                        if (d != Math.Floor(d))
                        {
                            return false;
                        }

                        l.Add(d);

                        // The loop stops after nCheckMax + 1 values have been collected.
                        if (l.Count > nCheckMax)
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            l.Sort();

            int counted = 0;

            // Min is the number of close neighbour pairs required, truncated: 5 values at 50
            // percent give (int)2.5 = 2.
            int Min = (int)(l.Count * fPercent / 100f);

            for (int i = 1, loopTo = l.Count - 1; i <= loopTo; i++)
            {
                // Adjacent sorted values at most 1 apart count, including duplicates. Example: 5,
                // 1, 2, 3, 10 sort to 1, 2, 3, 5, 10; the gaps 1 and 1 reach Min = 2, so the
                // result is true. Fewer than two values never enter the loop, so the result is
                // false.
                if (l[i] - l[i - 1] <= 1)
                {
                    counted += 1;
                    if (counted >= Min)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
