/*
 * Presents two read-only dictionaries as one without copying them; when both hold a key,
 * Dictionary1's entry takes precedence. Whether the key sets overlap is worked out lazily and
 * cached in _hasOverlappingKeys. Once no overlap is known, Keys, Values and enumeration simply
 * concatenate the sources; with overlap, duplicates from Dictionary2 are dropped. Count and the
 * overlap flag are cached and never recomputed, so later changes to either source are not
 * reflected in them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Collections.Special
{
    public class MergedDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, TValue>
    {
        private bool? _hasOverlappingKeys;
        private int? _count;

        public MergedDictionary(IReadOnlyDictionary<TKey, TValue> dict1, IReadOnlyDictionary<TKey, TValue> dict2)
        {
            if (dict1 == null)
            {
                throw new ArgumentNullException(nameof(dict1));
            }
            if (dict2 == null)
            {
                throw new ArgumentNullException(nameof(dict2));
            }

            this.Dictionary1 = dict1;
            this.Dictionary2 = dict2;
        }

        public IReadOnlyDictionary<TKey, TValue> Dictionary1 { get; private set; }
        public IReadOnlyDictionary<TKey, TValue> Dictionary2 { get; private set; }

        public bool ContainsKey(TKey key)
        {
            bool exists1 = this.Dictionary1.ContainsKey(key);
            bool exists2 = this.Dictionary2.ContainsKey(key);

            return exists1 || exists2;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (this.Dictionary1.TryGetValue(key, out value))
            {
                return true;
            }
            return this.Dictionary2.TryGetValue(key, out value);
        }

        /// <summary>
        /// Dictionary2's own indexer is reached only when neither source has the key, so the
        /// missing-key outcome is whatever that dictionary does.
        /// </summary>
        public TValue this[TKey key] => TryGetValue(key, out var ret) ? ret : this.Dictionary2[key];

        public bool HasOverlappingKeys
        {
            get
            {
                if (_hasOverlappingKeys != null)
                {
                    return _hasOverlappingKeys.Value;
                }

                // Example: keys {a, b} and {b, c} intersect in b, so the flag becomes true.
                _hasOverlappingKeys = this.Dictionary1.Keys.Intersect(this.Dictionary2.Keys).Any();
                return _hasOverlappingKeys.Value;
            }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                // With a known overlap, Union drops the duplicate keys. With none, plain Concat is
                // enough and skips the set.
                if (_hasOverlappingKeys != null && _hasOverlappingKeys.Value)
                {
                    return this.Dictionary1.Keys.Union(this.Dictionary2.Keys);
                }
                if (_hasOverlappingKeys != null && !_hasOverlappingKeys.Value)
                {
                    return this.Dictionary1.Keys.Concat(this.Dictionary2.Keys);
                }

                // While the flag is unknown, the keys are gathered into a set and the flag is set
                // as a side effect, so later calls take one of the shortcuts above. For {a, b} and
                // {b, c}, the result is a, b, c and the flag becomes true.
                var retKeys = new HashSet<TKey>();
                _hasOverlappingKeys = false;

                foreach (var x1 in this.Dictionary1)
                {
                    retKeys.Add(x1.Key);
                }
                foreach (var x2 in this.Dictionary2)
                {
                    if (!retKeys.Contains(x2.Key))
                    {
                        retKeys.Add(x2.Key);
                    }
                    else
                    {
                        _hasOverlappingKeys = true;
                    }
                }
                return retKeys;
            }
        }

        public IEnumerable<TValue> Values
        {
            get
            {
                // Only the no-overlap case has a shortcut. Otherwise the list is rebuilt, skipping
                // each Dictionary2 value whose key Dictionary1 already has: {a:1, b:2} and {b:9,
                // c:3} give 1, 2, 3.
                if (_hasOverlappingKeys != null && !_hasOverlappingKeys.Value)
                {
                    return this.Dictionary1.Values.Concat(this.Dictionary2.Values);
                }

                var keys = new HashSet<TKey>();
                var values = new List<TValue>();
                _hasOverlappingKeys = false;

                foreach (var x1 in this.Dictionary1)
                {
                    keys.Add(x1.Key);
                    values.Add(x1.Value);
                }
                foreach (var x2 in this.Dictionary2)
                {
                    if (!keys.Contains(x2.Key))
                    {
                        values.Add(x2.Value);
                    }
                    else
                    {
                        _hasOverlappingKeys = true;
                    }
                }

                return values;
            }
        }

        public int Count
        {
            get
            {
                if (_count != null)
                {
                    return _count.Value;
                }

                // The merged keys are counted once and the number is kept for every later call;
                // for {a, b} and {b, c}, the count is 3.
                _count = this.Keys.Count();
                return _count.Value;
            }
        }

        /// <summary>
        /// Full enumeration records overlap only if it runs to the end; the flag is left unset
        /// until then.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Concatenation is used only once no overlap is known. Otherwise Dictionary1's keys
            // are tracked so that duplicates from Dictionary2 are hidden.
            if (_hasOverlappingKeys != null && !_hasOverlappingKeys.Value)
            {
                foreach (var item in this.Dictionary1)
                {
                    yield return item;
                }
                foreach (var item in this.Dictionary2)
                {
                    yield return item;
                }
                yield break;
            }

            var keys = new HashSet<TKey>();
            bool overlap = false;

            foreach (var item in this.Dictionary1)
            {
                keys.Add(item.Key);
                yield return item;
            }
            foreach (var item in this.Dictionary2)
            {
                if (!keys.Contains(item.Key))
                {
                    yield return item;
                }
                else
                {
                    overlap = true;
                }
            }
            _hasOverlappingKeys = overlap;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
