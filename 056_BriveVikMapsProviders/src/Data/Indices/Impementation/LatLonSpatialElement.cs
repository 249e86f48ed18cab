using System;
using BriveVik.Common.Spatial;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Data.Indices.Impementation
{
    /// <summary>
    /// Hilfsklasse, die ein <see cref="LatLng"/> als <see cref="ISpatialElement"/> anbietet.
    /// <para/>
    /// Hintergrund: Für Suchabfragen wird ein <see cref="ISpatialElement"/> erwartet.
    /// <para/>
    /// Es ist aber wünschenswert, auch eine Koordinate dafür nutzen zu korennen.
    /// </summary>
    internal class LatLonSpatialElement : ISpatialElement
    {
        public LatLonSpatialElement(LatLng coordinate)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException(nameof(coordinate));
            }

            Coordinate = coordinate;
        }


        public LatLng Coordinate { get; set; }

        /// <summary>
        /// A bare coordinate has no key or row, so it can only serve as a search key, not be looked
        /// up.
        /// </summary>
        public object Key => throw new NotSupportedException();

        public int Index => throw new NotSupportedException();

        /// <summary>
        /// The coordinate is always interpreted as WGS84 latitude and longitude.
        /// </summary>
        public SpatialReference ProjectionSettings => SpatialReference.LatLonWGS84;

        public RectangleF GetBounds()
        {
            // Inserting the point into the empty rectangle gives a zero-size rectangle at that
            // point.
            RectangleF r = RectangleF.EmptyGstv;
            r.Insert(GetCoordinate());

            return r;
        }

        public GeometricDimension GetGeometricDimension()
        {
            return GeometricDimension.Punctiform;
        }

        public PolyPolygonF GetPolygon()
        {
            return null;
        }

        public PolyPolylineF GetPolyline()
        {
            return null;
        }

        public PointF GetCoordinate()
        {
            // X is longitude and Y is latitude. Narrowing to float loses precision, to roughly
            // 1e-5 degrees near 180.
            return new PointF((float)Coordinate.Lon, (float)Coordinate.Lat);
        }
    }
}
