/*
 * Carries a group of polylines as one PolyPolylineF.
 */
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers
{
    public interface IPolylineGroup
    {
        #region Interface IPolylineGroup

        PolyPolylineF PolylineGroup { get; }

        #endregion
    }
}
