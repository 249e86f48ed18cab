/*
 * Orders customer-distance pairs from nearest to farthest.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    class vglSortMa : IComparer<_KundeMitDistanz>
    {
        /// <summary>
        /// Equal distances return 0, so their relative order after a sort is not fixed.
        /// </summary>
        public int Compare(_KundeMitDistanz x, _KundeMitDistanz y)
        {
            if (x.distanz == y.distanz)
            {
                return 0;
            }
            return x.distanz < y.distanz ? -1 : 1;
        }
    }
}
