/*
 * Orders object arrays with nulls first, then shorter before longer, and only compares element by
 * element when lengths are equal; so [9] sorts before [1, 2]. Instance provides one shared
 * comparer that uses the default element comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Comparison
{
    public class ArrayLengthFirstComparer : Comparer<object[]>
    {
        public static readonly ArrayLengthFirstComparer Instance = new ArrayLengthFirstComparer();

        private IComparer<object> m_comparer = DefaultComparer.Default;

        public ArrayLengthFirstComparer()
        { }

        /// <summary>
        /// A null elementComparer is stored as is; Compare then throws ArgumentNullException as
        /// soon as two non-null arrays of equal length are compared.
        /// </summary>
        public ArrayLengthFirstComparer(IComparer<object> elementComparer)
        {
            m_comparer = elementComparer;
        }

        public override int Compare(object[] x, object[] y)
        {
            int erg = ArrayComparerHelper.CompareNull(x, y);
            if (erg != ArrayComparerHelper.Undefined)
            {
                return erg;
            }

            erg = ArrayComparerHelper.CompareLengths(x, y);
            if (erg != 0)
            {
                return erg;
            }

            return ArrayComparerHelper.CompareElements(x, y, m_comparer);
        }
    }
}
