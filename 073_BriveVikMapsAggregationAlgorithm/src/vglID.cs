/*
 * Orders locations by their ID strings using the culture-sensitive string.Compare.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    class vglID : IComparer<CDMLocation>
    {
        public int Compare(CDMLocation x, CDMLocation y)
        {
            return string.Compare(x.GetID(), y.GetID());
        }
    }
}
