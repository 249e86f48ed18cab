/*
 * Builds a polyline group outline for a non-generic sequence of keys.
 */
using BriveVik.Geometry;
using System.Collections;


namespace BriveVik.Maps.Providers
{
    public interface IPolylineGroupProvider
    {
        #region Interface IPolylineGroupProvider

        IPolylineGroup GetOutlineFor(IEnumerable keys);

        #endregion
    }
}
