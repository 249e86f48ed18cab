/*
 * Returns the rectangle to zoom to for a context object supplied by the caller.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers.Masks
{
    public interface ICustomZoomMask
    {
        #region Interface ICustomZoomMask

        RectangleF GetZoomToRect(object context);

        #endregion
    }

}
