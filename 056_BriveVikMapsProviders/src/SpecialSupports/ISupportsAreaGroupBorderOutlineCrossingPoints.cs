/*
 * Returns crossing points of the border outline for a group of areas, given as uint indices.
 */
using BriveVik.Drawing;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ISupportsAreaGroupBorderOutlineCrossingPoints
    {
        #region Interface ISupportsAreaGroupBorderOutlineCrossingPoints

        IEnumerable<PointF> GetAreaGroupBorderOutlineCrossingPoints(IEnumerable<uint> areaIndices);
        #endregion
    }
}
