/*
 * Treats doubles as equal when they match after rounding to 5 decimal places, e.g. 1.000004 and
 * 1.000001 both round to 1.0.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class RoundedDoubleEqualityComparer : IEqualityComparer<double>
    {
        public static bool StaticEquals(double x, double y)
        {
            return Math.Round(x, 5) == Math.Round(y, 5);
        }

        public bool Equals(double x, double y)
        {
            return StaticEquals(x, y);
        }

        /// <summary>
        /// Hashes the same rounded value, so doubles that Equals accepts get equal hashes.
        /// </summary>
        public int GetHashCode(double obj)
        {
            return Math.Round(obj, 5).GetHashCode();
        }
    }
}
