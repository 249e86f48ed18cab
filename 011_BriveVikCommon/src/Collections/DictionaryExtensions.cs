#region Usings

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace BriveVik.Common.Collections
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Erzeugt einen Hashcode, der alle Key und Values des Dictionary berücksichtigt, aber sich nicht vom
        /// Reihenfolge der Einträge beeindruckt zeigt
        /// </summary>
        public static int CalculateHashCode<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
            {
                return 0;
            }
            // Overflow wraps instead of throwing, which is intended for hash mixing.
            unchecked
            {
                int accum = 17;
                // Die Paar-Hashes werden addiert, damit ein gleiches Dictionary, das nur in unterschiedlicher Reihenfolge erzeut wurde,
                // den selben Hashcode liefert: 
                foreach (var kvp in dictionary)
                {
                    // Each pair is mixed as keyhash*31+valuehash and added to accum; an empty dictionary gives 17, null
                    // gives 0.
                    accum += (kvp.Key != null ? kvp.Key.GetHashCode() : 0) * 31
                             + (kvp.Value != null ? kvp.Value.GetHashCode() : 0);
                }
                return accum;
            }
        }

        /// <summary>
        /// Erzeugt ein neues, flaches Klon-Dictionary der übergebenen Dictionary-Instanz
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="me"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this IDictionary<TKey, TValue> me)
        {
            var clone = new Dictionary<TKey, TValue>();
            foreach (var kvp in me)
                clone.Add(kvp.Key, kvp.Value);
            return clone;
        }

        /// <summary>
        /// Erzeugt ein neues, flaches Klon-Dictionary der übergebenen Dictionary-Instanz
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="me"></param>
        /// <returns></returns>
        public static IReadOnlyDictionary<TKey, TValue> Clone<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> me)
        {
            var clone = new Dictionary<TKey, TValue>();
            foreach (var kvp in me)
                clone.Add(kvp.Key, kvp.Value);
            return clone;
        }

        /// <summary>
        /// Erzeugt die Vereingungsmenge aus zwei Dictionaries. Einträge, die bereits im Ziel-dictionary existieren, sind der INhalt
        /// im der Quell-Dictionary ignoriert.
        /// </summary>
        public static void Union<TKey, TValue>(this IDictionary<TKey, TValue> first, IDictionary<TKey, TValue> second)
        {
            if (second == null)
            {
                return;
            }
            if (first == null)
            {
                // This new dictionary is not visible to the caller, so a null first dictionary
                // receives nothing.
                first = new Dictionary<TKey, TValue>();
            }
            foreach (var kvp in second)
            {
                // Existing entries in first win; values from second only fill missing keys.
                if (!first.ContainsKey(kvp.Key))
                {
                    first.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Entfernt alle Einträge im Ziel-Disctionary, die nicht im Quell-Dictionary vorkommen
        /// </summary>
        public static void Intersect<TKey, TValue>(this IDictionary<TKey, TValue> first,
            IDictionary<TKey, TValue> second)
        {
            if (second == null || first == null)
            {
                // Reassigning the parameter has no effect on the caller, so first stays unchanged
                // when either side is null.
                first = new Dictionary<TKey, TValue>();
                return;
            }

            // Keys are copied first because removing while enumerating Keys would invalidate the
            // enumerator.
            var keys = first.Keys.ToList();
            foreach (TKey key in keys)
            {
                if (!second.ContainsKey(key))
                {
                    first.Remove(key);
                }
            }
        }

        /// <summary>
        /// Erzeugt einen Cache-Eintrag, falls nicht bereits einer existiert
        /// </summary>
        public static TV GetOrCreateItem<TK, TV>(this Dictionary<TK, TV> cache, TK key,
            Func<TV> create = null)
        {
            TV item;
            if (cache.TryGetValue(key, out item))
            {
                return item;
            }

            // Without a factory default(TV) is stored, so later lookups return that default
            // instead of creating.
            item = create!=null ? create() : default(TV);
            cache.Add(key, item);

            return item;
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> d, TKey key)
        {
            TValue val;
            if (d.TryGetValue(key, out val))
                return val;
            return default(TValue);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> d, TKey key, TValue def)
        {
            TValue val;
            if (d.TryGetValue(key, out val))
                return val;
            return def; 
        }

        public static void AddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> d, TKey key, TValue item)
        {
            List<TValue> list;
            if (!d.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                // A new list is stored before adding, so the first item for a key creates its
                // list.
                d[key] = list;
            }
            list.Add(item);
        }

        public static TValue GetValueOrCreateAndAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> create)
        {
            TValue item;
            if (!dict.TryGetValue(key, out item))
            {
                // The factory runs only for a missing key.
                item = create();
                dict.Add(key, item);
            }

            return item;
        }
    }
}
