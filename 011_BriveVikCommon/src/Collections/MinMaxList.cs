/*
 * Keeps a list of comparable items and tracks its smallest and largest element as items arrive.
 * Add, Insert and AddRange widen the running bounds through UpdateAggregates. The indexer setter
 * rescans the whole list, because the overwritten value may have been the extreme. Clear
 * invalidates the bounds. Remove and RemoveAt throw NotSupportedException, so the bounds never
 * need to shrink in any other way. Sorting keeps them valid because the contents do not change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Collections
{
    public class MinMaxList<T>: IList<T> where T: IComparable
    {
        private List<T> m_innerList = new List<T>();
        private T m_min;
        private bool m_bAggsValid;
        private T m_max;

        public MinMaxList()
        {
        }

        /// <summary>
        /// The first value after invalidation sets both bounds; a value equal to a current bound
        /// leaves that bound as it is.
        /// </summary>
        private void UpdateAggregates(T newValue)
        {
            if (!m_bAggsValid)
            {
                m_min = newValue;
                m_max = newValue;
                m_bAggsValid = true;
                return;
            }
            if (newValue.CompareTo(m_min) < 0)
                m_min = newValue;
            if (newValue.CompareTo(m_max) > 0)
                m_max = newValue;
        }

        /// <summary>
        /// The bounds are invalid only while the list is empty, so an empty list reports
        /// default(T).
        /// </summary>
        public T Min { get { return m_bAggsValid ? m_min : default(T); } }
        public T Max { get { return m_bAggsValid ? m_max : default(T); } }
        public int IndexOf(T item)
        {
            return m_innerList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            m_innerList.Insert(index, item);
            UpdateAggregates(item);
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get { return m_innerList[index]; }
            set
            {
                m_innerList[index] = value;
                // Example: items 5, 2, 9 give min 2 and max 9; setting [2] = 1 rescans 5, 2, 1 and
                // gives min 1 and max 5.
                m_bAggsValid = false;
                foreach (T v in m_innerList)
                    UpdateAggregates(v);
            }
        }

        public void Add(T item)
        {
            m_innerList.Add(item);
            UpdateAggregates(item);
        }

        public void Clear()
        {
            m_innerList.Clear();
            m_bAggsValid = false;
        }

        public bool Contains(T item)
        {
            return m_innerList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_innerList.CopyTo(array, arrayIndex);
        }

        public int Count { get => m_innerList.Count; }

        public bool IsReadOnly => false;

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_innerList.GetEnumerator();
        }

        public void Sort()
        {
            m_innerList.Sort();
        }

        public void Sort(Comparison<T> comparison)
        {
            m_innerList.Sort(comparison);
        }

        public void Sort(IComparer<T> comparer)
        {
            m_innerList.Sort(comparer);
        }

        /// <summary>
        /// Sends each item through Add so the bounds are updated for every element.
        /// </summary>
        public void AddRange(IEnumerable<T> e)
        {
            foreach (T item in e)
                Add(item);
        }
    }
}
