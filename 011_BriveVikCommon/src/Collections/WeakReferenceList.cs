/*
 * Holds items through weak references, so they can be garbage collected while still listed, and
 * exposes them through IList<T>. Collected entries stay in place, read as null, and still count
 * towards Count and indices until CleanupList removes them. An index from IndexOf is therefore
 * only valid until the next cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Collections
{
    public class WeakReferenceList<T> : IList<T> where T : class
    {
        List<WeakReference> m_innerList;

        public WeakReferenceList() { m_innerList = new List<WeakReference>(); }

        public WeakReferenceList(int nCapacity) { m_innerList = new List<WeakReference>(nCapacity); }

        public void CleanupList()
        {
            // The walk goes backwards so that removing an entry does not shift the indices still
            // to be visited.
            for (int i = m_innerList.Count - 1; i >= 0; i--)
                if (m_innerList[i].IsAlive == false)
                    m_innerList.RemoveAt(i);
        }

        public int IndexOf(T item)
        {
            // Collected entries are skipped, and items are matched with object.Equals rather than
            // by reference; the first live match wins.
            for (int i = 0; i < m_innerList.Count; i++)
                if ((m_innerList[i].IsAlive == true) && (object.Equals(m_innerList[i].Target, item)))
                    return i;
            return -1;
        }

        // insert a new item at a given position
        public void Insert(int index, T item)
        {
            WeakReference weakRef = new WeakReference(item);
            m_innerList.Insert(index, weakRef);
        }

        // remove an item at the given position
        public void RemoveAt(int index)
        {
            m_innerList.RemoveAt(index);
        }

        // retrieves item at position i
        public T this[int index]
        {
            // Returns null once the target has been collected.
            get { return (T)m_innerList[index].Target; }
            set
            {
                WeakReference weakRef = new WeakReference(value);
                m_innerList[index] = weakRef;
            }
        }

        public void Add(T item)
        {
            WeakReference weakRef = new WeakReference(item);
            m_innerList.Add(weakRef);
        }

        public void Clear()
        {
            m_innerList.Clear();
        }

        public bool Contains(T item)
        {
            return (IndexOf(item) != -1);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Every slot is copied, with collected ones as null, so the array needs room for Count
            // items starting at arrayIndex.
            for (int i = 0; i < m_innerList.Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public int Count
        {
            get { return m_innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index > -1)
                RemoveAt(index);
            return (index > -1);
        }

        // foreach support
        public IEnumerator<T> GetEnumerator()
        {
            // Collected targets are yielded as null rather than skipped.
            foreach (WeakReference weakRef in m_innerList)
                yield return (T)weakRef.Target;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (WeakReference weakRef in m_innerList)
                yield return weakRef.Target;
        }
    }
}
