/*
 * Small IEnumerable helpers: defaults for empty sequences in FirstOrDefault, MaxOrDefault and
 * MinOrDefault, an emptiness test and an element-type test, and longest-string lengths, where
 * LongestTextLen projects items to strings and hands them to LongestLen, which relies on
 * MaxOrDefault with 0.
 */
using BriveVik.Common.Logging;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace System
{
    public static class EnumerableExtensions
    {
        public static T FirstOrDefault<T>(this IEnumerable<T> enm, T def)
        {
            var query = enm.Take(1);
            // Take(1) keeps the count at 0 or 1, so an empty source returns def without walking a
            // long sequence; First() enumerates the source once more.
            if (query.Count() == 0)
                return def;
            else
                return query.First();
        }

        public static bool IsEmpty<T>(this IEnumerable<T> enm)
        {
            return !enm.Any();            
        }

        /// <summary>
        /// True if every element is a T (also for an empty sequence).
        /// </summary>
        public static bool AllOfType<T>(this System.Collections.IEnumerable enm)
        {
            foreach (object o in enm)
            {
                if (!(o is T))
                    return false;
            }
            return true;
        }

        public static T MaxOrDefault<T>(this IEnumerable<T> enm, T def)
        {
            // Checked first because Enumerable.Max throws on an empty sequence of non-nullable
            // value types; the sequence is enumerated twice.
            if (enm.IsEmpty())
                return def;
            return enm.Max();
        }

        public static T MinOrDefault<T>(this IEnumerable<T> enm, T def)
        {
            if (enm.IsEmpty())
                return def;
            return enm.Min();
        }

        public static int LongestLen([MaybeNull] this IEnumerable<string> enm)
        {
            if (enm == null)
                return 0;
            // Null strings are skipped, and empty or all-null input gives 0; for example {"ab",
            // null, "abcd"} gives 4.
            var len = enm.Where(_e => _e != null).Select(_s => _s.Length).MaxOrDefault(0);            
            return len;
        }

        public static int LongestTextLen<T>([MaybeNull] this IEnumerable<T> enm, Func<T, string> stringSelector)
        {
            // The selector is checked before enm, so a null selector throws even when enm is null.
            if (stringSelector == null)
                throw new ArgumentNullException(nameof(stringSelector));
            if(enm == null)
                return 0;
            var len = LongestLen(enm.Select(_obj => stringSelector.Invoke(_obj)));
            return len;
        }
    }
}
