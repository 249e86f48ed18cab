/*
 * Converts the map's polygon geometry into the GeoJSON service model used in queries. Each shell
 * becomes one service polygon whose first ring is the border and whose remaining rings are holes,
 * so a shell with three rings gives a border and two holes. A null input returns null, and a shell
 * with no rings leaves Border unset with an empty hole list.
 */
using System.Collections.Generic;
using System.Linq;
using Drawing = BriveVik.Drawing;
using Geometry = BriveVik.Geometry;
using GeoJson = BriveVik.Services.GeoJson;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal
{
    public static class GeometryConversion
    {
        /// <summary>
        /// Copies only X and Y and does no reprojection, so callers pass coordinates already in the
        /// wanted system.
        /// </summary>
        public static GeoJson.Coordinate FromPointF(Drawing.PointF p)
        {
            var s = new GeoJson.Coordinate();
            s.X = p.X;
            s.Y = p.Y;
            return s;
        }

        public static GeoJson.MultiPolygon ToServiceMultiPolygon(Geometry.PolyPolygonF polypoly)
        {
            if (polypoly == null)
                return null;

            var mp = new GeoJson.MultiPolygon();
            mp.Polygons = new List<GeoJson.Polygon>();
            for (int i = 0; i < polypoly.ShellCount; i++)
            {
                var subpoly = polypoly.Shells[i];

                var pol = new GeoJson.Polygon();
                pol.Holes = new List<GeoJson.LineString>();
                for (int p = 0; p < subpoly.PolygonCount; p++)
                {
                    var ls = new GeoJson.LineString();
                    ls.Coordinates = subpoly.Polygons[p].Points.Select(FromPointF).ToList();
                    if (p == 0)
                        pol.Border = ls;
                    else
                        pol.Holes.Add(ls);
                }

                mp.Polygons.Add(pol);
            }

            return mp;
        }
    }
}
