/*
 * Builds line strings and polygons from flat sequences of numbers. The numbers are read in pairs,
 * and each pair's values go into X and Y according to the chosen layout. The polygon overload
 * reuses the line builder for its border and for each hole.
 */
using System.Collections.Generic;

namespace BriveVik.Services.Api.Common.Geometry;

public static class GeometryHelper
{
    public static LineString Create(IEnumerable<double> points, Services.Api.Common.Geometry.GeometryHelper.CoordinateArrayLayouts coordinateArrayLayouts)
    {
        var i = 0;
        var firstValue = 0.0;
        List<Coordinate> coordinateList = [];
        foreach (var point in points)
        {
            // Even positions are held as the first value of a pair, and a coordinate is made only
            // on the odd position, so a trailing unpaired value is dropped. For [8.1, 50.2],
            // LonLat gives X=8.1, Y=50.2 and LatLon gives X=50.2, Y=8.1.
            if (i++ % 2 == 0)
            {
                firstValue = point;
            }
            else
            {
                var coordinate = new Coordinate();
                if (coordinateArrayLayouts == Services.Api.Common.Geometry.GeometryHelper.CoordinateArrayLayouts.LonLat)
                {
                    coordinate.X = firstValue;
                    coordinate.Y = point;
                }
                else
                {
                    coordinate.X = point;
                    coordinate.Y = firstValue;
                }

                coordinateList.Add(coordinate);
            }
        }

        var lineString = new LineString();
        lineString.Coordinates = coordinateList;
        return lineString;
    }

    public static Polygon? Create(IEnumerable<double>? points, IEnumerable<IEnumerable<double>>? holes, Services.Api.Common.Geometry.GeometryHelper.CoordinateArrayLayouts coordinateArrayLayouts)
    {
        if (points == null)
        {
            return null;
        }

        var polygon = new Polygon
        {
            Border = Create(points, coordinateArrayLayouts)
        };

        // Holes stays null when none are passed.
        if (holes != null)
        {
            polygon.Holes = [];
            foreach (var hole in holes)
            {
                polygon.Holes.Add(Create(hole, coordinateArrayLayouts));
            }
        }

        return polygon;
    }

    public enum CoordinateArrayLayouts
    {
        LonLat,
        LatLon
    }
}
