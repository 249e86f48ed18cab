/*
 * Exposes a read-only outline as a PolyPolylineF, the polyline counterpart of IPolygonBound.
 */
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers
{
    public interface IPolylineBound
    {
        #region Interface IPolylineBound

        PolyPolylineF Outline
        {
            get;
        }

        #endregion
    }
}
