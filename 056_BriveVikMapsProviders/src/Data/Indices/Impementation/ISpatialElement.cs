/*
 * Describes one element held in a spatial index: its key and index, its spatial reference, its
 * bounds and geometric dimension, and accessors for its polygon, polyline or point geometry.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;


namespace BriveVik.Maps.Providers.Data.Indices.Impementation
{
    public interface ISpatialElement
    {
        #region Interface ISpatialElement

        object Key
        {
            get;
        }

        /// <summary>
        /// Index is a signed int here, unlike the uint Index of ILayerElement.
        /// </summary>
        int Index
        {
            get;
        }


        SpatialReference ProjectionSettings { get; }

        RectangleF GetBounds();
        GeometricDimension GetGeometricDimension();
        PolyPolygonF GetPolygon();
        PolyPolylineF GetPolyline();
        PointF GetCoordinate();

        #endregion
    }
}
