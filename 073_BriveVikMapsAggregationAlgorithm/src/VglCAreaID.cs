/*
 * Two orderings for area IDs, used one after the other to sort district lists.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    /// <summary>
    /// Casts both IDs to CAlphanumericAreaID and uses that type's &lt; and == operators.
    /// </summary>
    class vglCAreaID : IComparer<CAreaID>
    {
        public int Compare(CAreaID x, CAreaID y)
        {
            if ((CAlphanumericAreaID) x < (CAlphanumericAreaID) y) return -1;
            return (CAlphanumericAreaID) x == (CAlphanumericAreaID) y ? 0 : 1;
        }
    }

    /// <summary>
    /// Orders by the hash codes of the keys rather than their values; different keys with equal
    /// hashes compare equal.
    /// </summary>
    class vglCAreaIDWirbel : IComparer<CAreaID>
    {
        public int Compare(CAreaID x, CAreaID y)
        {
            return x.GetKey().GetHashCode().CompareTo(y.GetKey().GetHashCode());
        }
    }
}
