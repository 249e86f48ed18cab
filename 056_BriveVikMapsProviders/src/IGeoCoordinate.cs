/*
 * The single-point counterpart of IGeoBounds: it converts itself to a PointF in a requested
 * reference and reports its native reference and validity.
 */
using BriveVik.Drawing;
using BriveVik.Projection;


namespace BriveVik.Maps.Providers
{
    public interface IGeoCoordinate
    {
        #region Interface IGeoCoordinate

        PointF ToPoint(SpatialReference spatialReference);

        SpatialReference GetNativeSpatialReference();
        bool IsValid();

        #endregion
    }
}
