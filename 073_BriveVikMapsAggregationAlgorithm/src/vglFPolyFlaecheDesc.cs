/*
 * Orders polygons by area, largest first, for sorts that want big parts ahead.
 */
using System.Collections.Generic;
using BriveVik.Geometry;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class vglFPolyFlaecheDesc : IComparer<PolygonF>
    {
        /// <summary>
        /// For areas of 5 and 3 it returns -1, so the polygon with area 5 comes first.
        /// </summary>
        public int Compare(PolygonF p1, PolygonF p2)
        {
            if (p1.Area > p2.Area)
                return -1;
            if (p1.Area < p2.Area)
                return 1;
            return 0;
        }
    }
}
