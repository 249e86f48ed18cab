/*
 * Splits a sequence by position parity: for a, b, c, d, GetOdds yields b and d (indexes 1 and 3),
 * and GetEvens yields a and c (indexes 0 and 2).
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.VectorTiles.IO.Pbf.ExtensionMethods
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> GetOdds<T>(this IEnumerable<T> sequence)
        {
            return sequence.Where((item, index) => index % 2 != 0);
        }
        public static IEnumerable<T> GetEvens<T>(this IEnumerable<T> sequence)
        {
            return sequence.Where((item, index) => index % 2 == 0);
        }
    }
}
