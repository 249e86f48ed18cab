/*
 * A bounds value that converts itself to a rectangle in a requested spatial reference. It also
 * reports its native reference and whether it is valid.
 */
using BriveVik.Drawing;
using BriveVik.Projection;


namespace BriveVik.Maps.Providers
{
    public interface IGeoBounds
    {
        #region Interface IGeoBounds

        RectangleF ToRectangle(SpatialReference spatialReference);

        SpatialReference GetNativeSpatialReference();
        bool IsValid();
        #endregion
    }
}
