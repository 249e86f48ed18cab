/*
 * Exposes a read-only shape as a PolyPolygonF.
 */
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers
{
    public interface IPolygonBound
    {
        #region Interface IPolygonBound

        PolyPolygonF Shape { get; }

        #endregion
    }
}
