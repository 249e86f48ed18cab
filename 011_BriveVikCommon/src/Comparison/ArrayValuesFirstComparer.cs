/*
 * Orders object arrays lexicographically: nulls first, then element by element, and when one array
 * is a prefix of the other the shorter one comes first. [1, 5] against [2] gives -1 from 1 < 2
 * despite the length, and [1, 2] against [1, 2, 3] gives -1 because x runs out first.
 * DefaultComparer registers Instance for object[].
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class ArrayValuesFirstComparer : Comparer<object[]>
    {
        private IComparer<object> m_elemComparer = DefaultComparer.Default;

        public static readonly ArrayValuesFirstComparer Instance = new ArrayValuesFirstComparer();

        public ArrayValuesFirstComparer()
        { }

        public ArrayValuesFirstComparer(IComparer<object> elementComparer)
        {
            if (elementComparer == null)
            {
                throw new ArgumentNullException(nameof(elementComparer));
            }
            m_elemComparer = elementComparer;
        }

        public override int Compare(object[] x, object[] y)
        {
            int res = ArrayComparerHelper.CompareNull(x, y);
            if (res != ArrayComparerHelper.Undefined)
            {
                return res;
            }
            return CompareElements(x, y, 0);
        }

        /// <summary>
        /// Falls back to DefaultComparer.Default if the field is null.
        /// </summary>
        public IComparer<object> ElementComparer
        {
            get
            {
                if (m_elemComparer == null)
                {
                    return DefaultComparer.Default;
                }
                return m_elemComparer;
            }
        }


        /// <summary>
        /// Recurses once per equal leading element, so the call depth grows with the length of the
        /// common prefix.
        /// </summary>
        private int CompareElements(object[] x, object[] y, int n)
        {
            if (x == null)
            {
                throw new ArgumentNullException(nameof(x));
            }
            if (y == null)
            {
                throw new ArgumentNullException(nameof(y));
            }

            // Both arrays ending at the same position means every compared element matched;
            // comparing the lengths then yields 0.
            if (x.Length <= n && y.Length <= n)
            {
                return x.Length.CompareTo(y.Length);
            }

            if (x.Length <= n)
            {
                return -1;
            }

            if (y.Length <= n)
            {
                return 1;
            }

            int cmp = ElementComparer.Compare(x[n], y[n]);
            if (cmp != 0)
            {
                return cmp;
            }
            return CompareElements(x, y, n + 1);
        }
    }
}
