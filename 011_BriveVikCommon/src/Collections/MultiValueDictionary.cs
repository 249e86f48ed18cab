/*
 * Maps each key to a set of distinct values, so adding the same value twice under one key stores
 * it only once. Add, AddRange, ReplaceValues and the indexer setter all go through IntlAddRange.
 * It creates a key's set on first use, with the optional value comparer. Reads enumerate those
 * sets lazily.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Collections
{
    public class MultiValueDictionary<K,V>
    {
        private Dictionary<K, HashSet<V>> m_dictionary;
        private IEqualityComparer<V> m_valComparer;

        public MultiValueDictionary()
        {
            m_dictionary = new Dictionary<K, HashSet<V>>();
        }

        public MultiValueDictionary(IEqualityComparer<K> keyComparer, IEqualityComparer<V> valueComparer)
        {
            m_dictionary = new Dictionary<K, HashSet<V>>(keyComparer);
            m_valComparer = valueComparer;
        }

        private HashSet<V> CreateNewItem()
        {
            if (m_valComparer == null)
                return new HashSet<V>();
            return new HashSet<V>(m_valComparer);
        }

        public void Add(K key, V value)
        {
            AddRange(key, new V[] { value });
        }

        public void AddRange(K key, IEnumerable<V> values)
        {
            IntlAddRange(key, values, false);
        }

        /// <summary>
        /// Even an empty values sequence leaves the key present with an empty set.
        /// </summary>
        private void IntlAddRange(K key, IEnumerable<V> values, bool bClear)
        {
            HashSet<V> hs = null;
            if (!m_dictionary.TryGetValue(key, out hs))
                m_dictionary[key] = hs = CreateNewItem();
            if (bClear)
            {
                // The values are copied before clearing because the input may enumerate this same
                // set, such as a GetValues(key) result; clearing first would leave nothing to add
                // back.
                values = new List<V>(values);
                hs.Clear();
            }
            foreach (var item in values)
                hs.Add(item);
        }

        public IEnumerable<V> this[K key]
        {
            get { return GetValues(key); }
            set { IntlAddRange(key, value, true); }
        }

        public void Clear()
        {
            m_dictionary.Clear();
        }

        public bool Remove(K key)
        {
            return m_dictionary.Remove(key);
        }

        /// <summary>
        /// Removing the last value leaves the key mapped to an empty set, and the key is still
        /// listed in Keys.
        /// </summary>
        public bool Remove(K key, V value)
        {
            HashSet<V> hs = null;
            if (!m_dictionary.TryGetValue(key, out hs))
                return false;
            return hs.Remove(value);
        }

        public IEnumerable<K> Keys { get { return m_dictionary.Keys; } }

        public IEnumerable<V> Values
        {
            get
            {
                foreach(var keyValue in m_dictionary)
                {
                    foreach(var item in keyValue.Value)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// As an iterator, it looks up the key only when enumerated and yields nothing for a
        /// missing key.
        /// </summary>
        public IEnumerable<V> GetValues(K key)
        {
            HashSet<V> hs = null;
            if (!m_dictionary.TryGetValue(key, out hs))
                yield break;
            foreach (var item in hs)
                yield return item;
        }

        public void ReplaceValues(K key, IEnumerable<V> values)
        {
            IntlAddRange(key, values, true);
        }
    }
}
