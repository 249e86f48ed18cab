/*
 * Two helpers for walking a sequence as overlapping neighbour pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<(T, T)> PairsOfConsecutive<T>(this IEnumerable<T> enumerable)
        {
            // The source is enumerated twice, once for each side of the zip; fewer than two
            // elements yield no pairs.
            var result = enumerable.Zip(enumerable.Skip(1), (a, b) => (a, b)); // A is element at 0, B element at 1, A at 1, B at 2 etc.
            return result;
        }

        public static (TFirst, TSecond) FindFirstPair<TFirst, TSecond, TBase>(this IEnumerable<TBase> steps)
            where TFirst : TBase
            where TSecond : TBase
        {
            // Takes the first pair, in order, whose two items have the requested types. With no
            // match the default pair is cast, which for reference types gives two nulls.
            var firstPair = steps.PairsOfConsecutive().FirstOrDefault(pair => (object)pair.Item1 is TFirst && (object)pair.Item2 is TSecond);
            return ((TFirst)(object)firstPair.Item1, (TSecond)(object)firstPair.Item2);
        }
    }
}
