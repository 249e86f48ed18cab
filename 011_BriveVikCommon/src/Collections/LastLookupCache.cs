/*
 * Remembers exactly one key/value pair. TryGetValue hits only when the key equals the last one
 * stored, SetValue overwrites that single pair, and GetValue joins the two so its factory runs
 * only when the key changes.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Collections
{
    public class LastLookupCache<TKey, TValue>
    {
        public LastLookupCache()
        { }

        public LastLookupCache(IEqualityComparer<TKey> comparer = null)
        {
            Comparer = comparer;
        }

        public TKey LastKey { get; private set; }

        public TValue LastValue { get; private set; }

        private bool _hasEntry;

        public IEqualityComparer<TKey> Comparer { get; private set; }

        /// <summary>
        /// Uses Comparer when one was supplied, otherwise the key's own Equals; key1 is always the
        /// stored key, which TryGetValue has already checked is non-null.
        /// </summary>
        private bool EqualsyKey(TKey key1, TKey key2)
        {
            if (Comparer != null)
                return Comparer.Equals(key1, key2);
            return key1.Equals(key2);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            // A stored key that is null never matches, so a pair set with a null key is never
            // returned.
            if (_hasEntry && LastKey != null && EqualsyKey(LastKey, key))
            {
                value = LastValue;
                return true;
            }
            value = default(TValue);
            return false;
        }

        public void SetValue(TKey key, TValue value)
        {
            LastKey = key;
            LastValue = value;
            _hasEntry = true;
        }

        public TValue GetValue(TKey key, Func<TValue> getNewValue)
        {
            TValue retVal;
            if (TryGetValue(key, out retVal))
                return retVal;
            retVal = getNewValue();
            SetValue(key, retVal);
            return retVal;
        }
    }
}
