/*
 * Returns the Voronoi cell of a key, either as a polygon or as its bounding rectangle, for a given
 * bounds polygon.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IVoronoiCellProvider
    {
        #region Interface IVoronoiCellProvider

        RectangleF GetVoronoiAreaBounds(object key, PolyPolygonF bounds);

        PolyPolygonF GetVoronoiArea(object key, PolyPolygonF bounds);
        #endregion
    }
}
