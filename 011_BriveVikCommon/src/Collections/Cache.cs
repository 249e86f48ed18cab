/*
 * Keeps up to MaxItems values under arbitrary object keys and, when an insert pushes the count
 * past MaxItems, drops the entry with the oldest access time. Every lookup goes through
 * FindCacheItem, a linear scan that matches the hash code first and then Equals. GetCacheItem and
 * AddCacheItem refresh an entry's timestamp; Contains does not. A value that implements
 * IDisposable is disposed when the cache drops it: on eviction, on Remove, when a different
 * instance replaces it, or when the cache itself is disposed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;

#endregion

namespace BriveVik.Common.Collections
{
    /// <summary>
    /// Implements a simple key-value-cache with a specified capacity.
    /// Adding a element over capacity removes the longest unused element.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Cache<T> : IDisposable
    {
        /// <summary>
        /// Zero or less turns eviction off, because CleanupOldestItem returns early, so the cache
        /// grows without limit.
        /// </summary>
        public int MaxItems { get; protected set; }

        /// <summary>
        /// Stores the key and its hash code; lookups compare both, so keys with equal hash codes
        /// keep separate entries.
        /// </summary>
        protected class CacheItem : IDisposable
        {
            /// <summary>
            /// The hash is taken once, when the entry is created, so a key object whose hash later
            /// changes can no longer be found.
            /// </summary>
            public int Key;
            public object KeyObject;
            public object Value;
            /// <summary>
            /// Last access time. Eviction sorts by it, and OrderBy is stable, so among equal ticks
            /// the entry that comes first in the list goes first.
            /// </summary>
            public DateTime Tick;

            public CacheItem(object key, object value)
            {
                Key = key.GetHashCode();
                KeyObject = key;
                Value = value;
                UpdateTick();
            }

            public void UpdateTick()
            {
                Tick = DateTime.Now;
            }


            #region IDisposable Members

            public void Dispose()
            {
                DisposeItemValue(this);
            }

            #endregion

            /// <summary>
            /// Exceptions from the value's Dispose are traced, not rethrown. Value is cleared
            /// afterwards, so a second call finds null and does nothing.
            /// </summary>
            public static void DisposeItemValue(CacheItem item)
            {
                if (item == null)
                {
                    return;
                }

                if (item.Value is IDisposable)
                {
                    try{
                        ((IDisposable) item.Value).Dispose();
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }
                }
                item.Value = null;
            }
        }

        public Cache(int maxItems)
        {
            MaxItems = maxItems;
        }

        List<CacheItem> _List = new List<CacheItem>();

        /// <summary>
        /// Needs a non-null key, because GetHashCode is called on it directly. The get, add and
        /// Contains paths check for null before calling.
        /// </summary>
        protected CacheItem FindCacheItem(object key)
        {
            int hKey = key.GetHashCode();
            return (from i in _List where (i.Key == hKey && object.Equals(i.KeyObject, key)) select i).FirstOrDefault();
        }

        /// <summary>
        /// Setting with a null key is ignored, and reading a missing key returns default(T).
        /// </summary>
        public T this[object key]
        {
            get { return GetCacheItem(key); }
            set { AddCacheItem(key, value); }
        }

        public T GetCacheItem(object key)
        {
            if (key == null)
            {
                return default(T);
            }

            CacheItem item = FindCacheItem(key);
            if (item == null)
            {
                return default(T);
            }

            // A read makes this entry the newest, which protects it from the next eviction.
            item.UpdateTick();
            return (T) item.Value;
        }

        public void AddCacheItem(object key, T value)
        {
            if (key == null)
            {
                return;
            }

            CacheItem item = FindCacheItem(key);

            if (item == null)
            {
                item = new CacheItem(key, value);

                _List.Add(item);
                // The list can hold MaxItems+1 entries for a moment. Example: MaxItems 2, A read
                // at t1, B at t2, C added at t3; the count is 3, so A is removed and disposed.
                CleanupOldestItem();
            }
            else
            {
                // The old value is disposed before replacement, unless the same instance is
                // stored again.
                item.UpdateTick();
                if (!ReferenceEquals(item.Value, value))
                {
                    CacheItem.DisposeItemValue(item);
                }
                item.Value = value;
            }
        }

        /// <summary>
        /// Looks up without touching Tick, so checking for a key does not count as use.
        /// </summary>
        public bool Contains(object key)
        {
            if (key == null)
            {
                return false;
            }
            CacheItem item = FindCacheItem(key);
            return item != null;
        }

        public void Remove(object key)
        {
            CacheItem item = FindCacheItem(key);
            if (item == null)
            {
                return;
            }
            _List.Remove(item);
            // The value is disposed even if a caller still holds a reference to it.
            item.Dispose();
        }

        protected void CleanupOldestItem()
        {
            if (MaxItems <= 0)
            {
                return;
            }
            if (_List.Count <= MaxItems)
            {
                return;
            }

            // Only one entry is removed, which is enough because each add grows the list by at
            // most one.
            CacheItem item = _List.OrderBy(i => i.Tick).First();
            _List.Remove(item);
            item.Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            while (_List.Count > 0)
            {
                CacheItem item = _List[0];
                _List.Remove(item);
                item.Dispose();
            }
        }

        #endregion
    }
}
