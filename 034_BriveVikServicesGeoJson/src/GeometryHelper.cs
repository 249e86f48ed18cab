/*
 * Builds LineString and Polygon objects from flat sequences of numbers, reading the values in
 * pairs and using the requested layout to decide which value of each pair becomes X. The polygon
 * overload reuses the line builder for its border and for each hole, so every ring uses the same
 * layout.
 */
using System.Collections.Generic;

namespace BriveVik.Services.GeoJson
{
    public static class GeometryHelper
    {
        public enum CoordinateArrayLayouts
        {
            LonLat,
            LatLon
        }

        public static LineString Create(IEnumerable<double> points, CoordinateArrayLayouts coordinateArrayLayouts)
        {
            var value = 0;
            double lonLat = 0;
            var lstCoords = new List<Coordinate>();
            foreach (var point in points)
            {
                // Even positions only buffer the first value of a pair, so an odd count leaves the
                // last value unused. For [10, 50, 11, 51] with LonLat this yields (10, 50) and
                // (11, 51), while LatLon yields X=50, Y=10 and X=51, Y=11.
                if (value++%2 == 0)
                {
                    lonLat = point;
                }
                else
                {
                    var c = new Coordinate();
                    if (coordinateArrayLayouts == CoordinateArrayLayouts.LonLat)
                    {
                        c.X = lonLat;
                        c.Y = point;
                    }
                    else
                    {
                        c.X = point;
                        c.Y = lonLat;
                    }
                    lstCoords.Add(c);
                }
            }

            return new LineString
            {
                Coordinates = lstCoords
            };
        }

        public static Polygon Create(IEnumerable<double> points, IEnumerable<IEnumerable<double>> holes, CoordinateArrayLayouts coordinateArrayLayouts)
        {
            if (points == null)
                return null;

            var p = new Polygon {Border = Create(points, coordinateArrayLayouts)};

            // A null holes sequence leaves Holes null rather than empty.
            if (holes != null)
            {
                p.Holes = new List<LineString>();
                foreach (var hole in holes)
                {
                    p.Holes.Add(Create(hole, coordinateArrayLayouts));
                }
            }

            return p;
        }
    }
}
