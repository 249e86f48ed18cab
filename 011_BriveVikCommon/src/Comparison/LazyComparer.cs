using System;
using System.Linq;

namespace BriveVik.Common.Comparison
{
    /// <summary>
    /// Tolerance-based equality for float and double, usable as extension methods.
    /// </summary>
    public static class LazyComparer
    {
        /// <summary>
        /// Vergleicht Zahlen mit einer absoluten Toleranz
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="allowedDifference"></param>
        /// <returns></returns>
        public static bool EqualsNearly(this float x, float y, float allowedDifference)
        {
            // The difference is inclusive: a difference exactly equal to allowedDifference still
            // counts as equal.
            var dif = Math.Abs(y - x);
            var result = (dif <= allowedDifference);
            return result;
        }

        /// <summary>
        /// Vergleicht Zahlen mit einer absoluten Toleranz
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="allowedDifference"></param>
        /// <returns></returns>
        public static bool EqualsNearly(this double x, double y, double allowedDifference)
        {
            var dif = Math.Abs(y - x);
            var result = (dif <= allowedDifference);
            return result;
        }

        /// <summary>
        /// Vergleicht Zahlen mit einer relativen Toleranz
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="allowedPercentualDifference">100 entspricht 100% Abweichung</param>
        /// <returns></returns>
        public static bool EqualsNearlyP(this float x, float y, float allowedPercentualDifference)
        {
            // The tolerance is scaled by the larger magnitude, so the result is symmetric in x and
            // y. For example, x=200, y=196 and 2 percent give an allowed difference of 4, so they
            // match.
            var maximal = Math.Max(Math.Abs(x), Math.Abs(y));
            // Dividing by 100 turns a percentage into a fraction, so 100 allows a difference as
            // large as the bigger value.
            var allowedDifference = maximal * allowedPercentualDifference / 100f;
            var result = EqualsNearly(x, y, allowedDifference);
            return result;
        }

        /// <summary>
        /// Vergleicht Zahlen mit einer relativen Toleranz
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="allowedPercentualDifference">100 entspricht 100% Abweichung</param>
        /// <returns></returns>
        public static bool EqualsNearlyP(this double x, double y, double allowedPercentualDifference)
        {
            // Same scaling as the float version: x=50, y=49 and 2 percent allow 1, so they match.
            // With x=y=0 the allowed difference is 0, and they still match.
            var maximal = Math.Max(Math.Abs(x), Math.Abs(y));
            var allowedDifference = maximal * allowedPercentualDifference / 100d;
            var result = EqualsNearly(x, y, allowedDifference);
            return result;
        }
    }
}
