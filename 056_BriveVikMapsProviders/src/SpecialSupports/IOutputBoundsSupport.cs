/*
 * Two interfaces that take the same OutputBoundsArgs: one returns an output bounding rectangle,
 * the other an output shape as a polygon.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IOutputBoundsSupport
    {
        #region Interface IOutputBoundsSupport

        RectangleF GetOutputBounds(OutputBoundsArgs args);
        #endregion
    }

    public interface IOutputShapeSupport
    {
        #region Interface IOutputShapeSupport

        BriveVik.Geometry.PolyPolygonF GetOutputShape(OutputBoundsArgs args);
        #endregion
    }


}
