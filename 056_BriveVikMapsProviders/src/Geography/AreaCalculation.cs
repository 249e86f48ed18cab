using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Geography;

    /// <summary>
    /// Klasse mit Statischen Methoden zum Berechnen eines Flächeninhaltes
    /// </summary>
    public static class AreaCalculation
    {
        private static double QuadratmeterToQuadratkilometer(double d)
        {
            // 1 km² equals 1,000,000 m², so 2,500,000 m² gives 2.5.
            return d / 1000000f;
        }

        /// <summary>
        /// Berechnet den Flächeninhalt eines Polygons in Quadratmeter
        /// </summary>
        public static double CalcArea(PolygonF poly, SpatialReference projectionSettings)
        {
            // Transforms into Gall-Peters, an equal-area projection, so the planar area of the
            // result stands for the real area.
            var settings = ProjectionCache.Instance.Get(projectionSettings, SpatialReference.GallPeters);

            var tempPolyF = poly.Transform(settings);
            return tempPolyF.Area;
        }

        /// <summary>
        /// Berechnet den Flächeninhalt eines Polygons in Quadratmeter
        /// </summary>
        public static double CalcArea(PolyPolygonF poly, SpatialReference projectionSettings)
        {
            // Without a spatial reference, the area is taken directly in the shape's own
            // coordinate units.
            if (projectionSettings == null)
            {
                return poly.Area;
            }

            var settings = ProjectionCache.Instance.Get(projectionSettings, SpatialReference.GallPeters);
            var tempPolyF = poly.Transform(settings);
            return tempPolyF.Area;
        }

        /// <summary>
        /// Berechnet den Flächeninhalt eines Polygons in Quadratkilometer
        /// </summary>
        public static double CalcAreaQKm(PolygonF poly, SpatialReference projectionSettings)
        {
            return QuadratmeterToQuadratkilometer(CalcArea(poly, projectionSettings));
        }

        /// <summary>
        /// Berechnet den Flächeninhalt eines Polygons in Quadratkilometer
        /// </summary>
        public static double CalcAreaQKm(PolyPolygonF poly, SpatialReference projectionSettings)
        {
            return QuadratmeterToQuadratkilometer(CalcArea(poly, projectionSettings));
        }
    }
