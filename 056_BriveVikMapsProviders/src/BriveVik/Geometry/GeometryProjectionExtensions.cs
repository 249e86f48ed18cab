using BriveVik.Projection;
using BriveVik.Geometry;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// All Transform overloads pass null geometry through as null. A null projection returns the
    /// input instance itself, not a copy, despite what the remarks say.
    /// </summary>
    public static class GeometryProjectionExtensions
    {

        #region Polygon

        /// <summary>
        /// Erzeugt eine neue Instanz, in der die Elemente vom/zum angegebenen Koordinatensystem projiziert sind.
        /// </summary>
        /// <remarks>
        /// Gibt eine neue Instanz selbst auch im Falle, dass das Ausgangsobjekt schon im
        /// Ziel liegt.
        /// </remarks>
        public static PolygonF Transform(this PolygonF polygon, BriveVik.Projection.Projection prj)
        {
            if (polygon == null) return null;

            if (prj == null)
                return polygon;

            // The delegate adapts the projection to the point-array transformation that the
            // geometry types accept.
            PointArrayFTransformation trafo = x =>
                prj.Transform(x);

            var transformed = polygon.Transform(trafo);

            return transformed;

        }

        #endregion Polygon

        #region PolyPolygon


        /// <summary>
        /// Erzeugt eine neue Instanz, in der die Elemente vom/zum angegebenen Koordinatensystem projiziert sind.
        /// </summary>
        /// <remarks>
        /// Gibt eine neue Instanz selbst auch im Falle, dass das Ausgangsobjekt schon im
        /// Ziel liegt.
        /// </remarks>
        public static PolyPolygonF Transform(this PolyPolygonF polyPolygon, BriveVik.Projection.Projection prj)
        {
            if (polyPolygon == null) return null;

            if (prj == null)
                return polyPolygon;

            PointArrayFTransformation trafo = x =>
                prj.Transform(x);

            var transformed = polyPolygon.Transform(trafo);

            return transformed;

        }

        #endregion PolyPolygon


        #region PolyPolyline


        /// <summary>
        /// Erzeugt eine neue Instanz, in der die Elemente vom/zum angegebenen Koordinatensystem projiziert sind.
        /// </summary>
        /// <remarks>
        /// Gibt eine neue Instanz selbst auch im Falle, dass das Ausgangsobjekt schon im
        /// Ziel liegt.
        /// </remarks>
        public static PolyPolylineF Transform(this PolyPolylineF polyPolyline, BriveVik.Projection.Projection prj)
        {
            if (polyPolyline == null) return null;

            if (prj == null)
                return polyPolyline;

            PointArrayFTransformation trafo = x =>
                prj.Transform(x);

            var transformed = polyPolyline.Transform(trafo);

            return transformed;

        }

        /// <summary>
        /// Erzeugt eine neue Instanz, in der die Elemente vom/zum angegebenen Koordinatensystem projiziert sind.
        /// </summary>
        /// <remarks>
        /// Gibt eine neue Instanz selbst auch im Falle, dass das Ausgangsobjekt schon im
        /// Ziel liegt.
        /// </remarks>
        public static PolylineF Transform(this PolylineF polygon, BriveVik.Projection.Projection prj)
        {
            if (polygon == null) return null;

            if (prj == null)
                return polygon;

            PointArrayFTransformation trafo = x =>
                prj.Transform(x);

            // The polyline is transformed through its PolygonF form and then rewrapped, so the
            // caller gets a PolylineF again instead of a polygon.
            var transformed = ((PolygonF)polygon).Transform(trafo);

            // Hm, der Konstruktor macht offenbar auch eine Kopie, also ist alles im Lot.
            return new PolylineF(transformed.Points);

        }

        /// <summary>
        /// Retourtransformiert <paramref name="polyPolygon"/> aus <paramref name="prj"/>.
        /// </summary>
        /// <returns></returns>
        public static PolyPolygonF Retransform(this PolyPolygonF polyPolygon, BriveVik.Projection.Projection prj)
        {
            // The reverse projection comes from the cache with source and destination swapped. prj
            // must not be null here, unlike in Transform.
            BriveVik.Projection.Projection retrafo = ProjectionCache.Instance.Get(prj.Destination, prj.Source);
            return polyPolygon.Transform(retrafo);
        }


        /// <summary>
        /// Retourtransformiert <paramref name="polyPolyline"/> aus <paramref name="prj"/>.
        /// </summary>
        /// <returns></returns>
        public static PolyPolylineF Retransform(this PolyPolylineF polyPolyline, BriveVik.Projection.Projection prj)
        {
            // The reverse projection comes from the cache with source and destination swapped. prj
            // must not be null here, unlike in Transform.
            BriveVik.Projection.Projection retrafo = ProjectionCache.Instance.Get(prj.Destination, prj.Source);
            return polyPolyline.Transform(retrafo);
        }

        #endregion PolyPolyline


    }
}
