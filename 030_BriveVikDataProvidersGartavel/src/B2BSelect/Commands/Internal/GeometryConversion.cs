/*
 * Converts a polygon set into the service's multipolygon. Each shell becomes one polygon whose
 * first ring is the border and whose later rings are holes. Every point is copied as an X/Y
 * coordinate without reprojection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BriveVik.Geometry;
using BriveVik.Services.GeoJson;

namespace BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal
{
    public static class GeometryConversion
    {
        public static Coordinate FromPointF(Drawing.PointF c)
        {
            return new Coordinate { X = c.X, Y = c.Y };
        }

        public static MultiPolygon ToServiceMultiPolygon(BriveVik.Geometry.PolyPolygonF polypoly)
        {
            if (polypoly == null)
                return null;

            var result = new MultiPolygon();
            result.Polygons = new List<Polygon>();
            // For a shell with rings A, B and C, the result is Border = A and Holes = [B, C]. A
            // shell with no rings still adds a polygon, with a null Border and empty Holes.
            for (int iShell = 0; iShell < polypoly.ShellCount; iShell++)
            {
                var shell = polypoly.Shells[iShell];

                var p = new Polygon();
                p.Holes = new List<LineString>();
                for (int iPoly = 0; iPoly < shell.PolygonCount; iPoly++)
                {
                    var poly = shell.Polygons[iPoly];
                    var linestring = new LineString();
                    linestring.Coordinates = poly.Points.Select(FromPointF).ToList();
                    if (iPoly == 0)
                        p.Border = linestring;
                    else
                        p.Holes.Add(linestring);
                }
                result.Polygons.Add(p);

            }
            return result;
        }

    }
}
