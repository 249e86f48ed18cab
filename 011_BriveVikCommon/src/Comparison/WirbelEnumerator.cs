/*
 * Enumerates a list in midpoint-first order. It yields the middle element, then does the same on
 * the left half and then the right half. For five items this gives indices 2, 0, 1, 3, 4.
 * InnerList must be set before enumerating.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class WirbelEnumerator<T> : IEnumerable<T>
    {
        public WirbelEnumerator()
        {
        }

        public WirbelEnumerator(IEnumerable<T> innerList)
        {
            this.InnerList = innerList;
        }

        IEnumerable<T> m_innerEnum;
        IList<T> m_innerList;

        public IEnumerable<T> InnerList
        {
            get
            {
                return m_innerEnum;
            }
            set
            {
                m_innerEnum = value;
                // An IList is used directly, so later changes to it show up in enumeration. Other
                // sequences are copied into a List once, when assigned.
                if (m_innerEnum is IList<T>)
                {
                    m_innerList = m_innerEnum as IList<T>;
                }
                else
                {
                    m_innerList = new List<T>(m_innerEnum);
                }
            }
        }

        #region IEnumerable<T> Members

        private IEnumerable<T> GetVerwirbelt(int minIdx, int maxIdx)
        {
            if (minIdx > maxIdx)
                yield break;
            // Integer division rounds the midpoint down, so for the range 0..1 it is 0, and the
            // right half is 1..1.
            var mitte = (minIdx + maxIdx) / 2;
            yield return m_innerList[mitte];
            if (minIdx <= mitte - 1)
                foreach (var elem in GetVerwirbelt(minIdx, mitte - 1)) yield return elem;
            if (mitte + 1 <= maxIdx)
                foreach (var elem in GetVerwirbelt(mitte + 1, maxIdx)) yield return elem;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // An empty list gives the range 0..-1, which yields nothing.
            var res = GetVerwirbelt(0, m_innerList.Count - 1);
            return res.GetEnumerator();
        }

        #endregion IEnumerable<T> Members

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
