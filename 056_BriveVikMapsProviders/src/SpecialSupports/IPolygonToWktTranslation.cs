/*
 * Converts polygons and polylines to and from WKT strings; the methods ending in L handle
 * PolyPolylineF.
 */
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IPolygonToWktTranslation
    {
        #region Interface IPolygonToWktTranslation

        PolyPolygonF FromWktString(string wktString);

        string ToWktString(PolyPolygonF polygonWithSpatialReference);

        PolyPolylineF FromWktStringL(string wktString);

        string ToWktStringL(PolyPolylineF polygonWithSpatialReference);

        #endregion
    }
}
