/*
 * LINQ helpers, mainly for parsing WinForms filter strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Keeps the first element per key, in the order keys first appear, since GroupBy preserves
        /// that order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, S>(this IEnumerable<T> source, Func<T, S> select)
        {
            return source.GroupBy(select).Select(g => g.First());
        }

        public static (string Label, string[] extensions)[] SplitFileDialogFilter(this string filter)
        {
            // Example: "Text|*.txt;*.TXT" splits into "Text" and "*.txt;*.TXT", giving ("Text",
            // [".txt", ".txt"]).
            return filter.Split(new char[] { '|' }).Pairwise().Select(g => (g.Item1, g.Item2.SplitExtensions())).ToArray();
        }
        /// <summary>
        /// Groups items by index / 2; with an odd count the last group holds one item, so it is
        /// yielded twice.
        /// </summary>
        public static IEnumerable<(T, T)> Pairwise<T>(this IEnumerable<T> source)
        {
            return source
                .Select((item, i) => (group: i / 2, item))
                .GroupBy(s => s.group)
                .Select(group => (group.First().item, group.Last().item));
        }
        private static string[] SplitExtensions(this string allExtensions)
        {
            return allExtensions.Split(new char[] { ';' }).Select(ext => ext.ToLowerInvariant()).Select(ext => ext.TrimStart('*')).ToArray();
        }
        public static IEnumerable<T> SkipLast<T>(this IEnumerable<T> source, int skipCount)
        {
            // Enumerates source twice; a skipCount at or above the count gives Take a non-positive
            // value and an empty result.
            int count = source.Count();
            return source.Take(count - skipCount);
        }
    }
}
