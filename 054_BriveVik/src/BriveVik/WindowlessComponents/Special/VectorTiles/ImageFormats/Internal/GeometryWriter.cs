/*
 * Encodes a list of tile coordinates as vector-tile geometry commands: one MoveTo to the first
 * point, one LineTo covering the rest, and a ClosePath for polygons. Each point is written as a
 * zigzag-encoded delta from the point before it. The ref overloads hand the last point back to the
 * caller, so several parts of one feature can be encoded in sequence with continuing deltas. The
 * IEnumerable overloads copy to a list and defer to the List versions.
 */
using Mapbox.Vector.Tile;
using System.Collections.Generic;
using System.Linq;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal
{
    public static class GeometryWriter
    {
        /// <summary>
        /// Packs the repeat count above the three low command-id bits; e.g. LineTo (2) with count 3
        /// gives (3 &lt;&lt; 3) | 2 = 26, and MoveTo with count 1 gives 9.
        /// </summary>
        private static uint GetCommand(int cmdType, int len)
        {
            return (uint)((len << 3) | cmdType);
        }

        public static List<uint> ConvertGeometry(this List<Coordinate> coords, Tile.GeomType geomType)
        {
            // Deltas start from a freshly constructed Coordinate, so this overload suits a
            // geometry that is encoded on its own.
            Coordinate lastCoord = new Coordinate();
            return ConvertGeometry(coords, ref lastCoord, geomType);
        }

        public static List<uint> ConvertGeometry(this List<Coordinate> coords, ref Coordinate lastCoord, Tile.GeomType geomType)
        {
            List<uint> commands = new List<uint>();

            // coords must hold at least one point, or indexing throws here. For example, with
            // lastCoord (10,10) and points (12,9),(12,12) the output is [9, 4, 1, 10, 0, 6] and
            // lastCoord ends at (12,12).
            long dx = coords[0].X - lastCoord.X;
            long dy = coords[0].Y - lastCoord.Y;

            lastCoord = coords[0];

            var command = GetCommand(1, 1); // moveTo, length 1

            commands.Add(command);

            var param1 = ZigZag.Encode(dx);
            var param2 = ZigZag.Encode(dy);

            commands.Add((uint)param1);
            commands.Add((uint)param2);

            // A single-point input gets no LineTo header, leaving just the MoveTo and its two
            // parameters.
            if (coords.Count >= 2)
            {
                var command2 = GetCommand(2, coords.Count - 1); // line to
                commands.Add(command2);
            }

            for (var i = 1; i < coords.Count; i++)
            {
                dx = coords[i].X - lastCoord.X;
                dy = coords[i].Y - lastCoord.Y;

                // Updating lastCoord inside the loop keeps each delta relative to the immediately
                // preceding point and leaves the caller's value at the final point.
                lastCoord = coords[i];

                var p1 = ZigZag.Encode(dx);
                var p2 = ZigZag.Encode(dy);

                commands.Add((uint)p1);
                commands.Add((uint)p2);
            }

            // Command id 7 is close-path, ending each polygon ring.
            if (geomType == Tile.GeomType.Polygon)
            {
                commands.Add(GetCommand(7, 1)); // closePath
            }

            return commands;
        }

        public static List<uint> ConvertGeometry(this IEnumerable<Coordinate> coords, Tile.GeomType geomType)
        {
            return ConvertGeometry(coords.ToList(), geomType);
        }

        public static List<uint> ConvertGeometry(this IEnumerable<Coordinate> coords, ref Coordinate lastCoord, Tile.GeomType geomType)
        {
            return ConvertGeometry(coords.ToList(), ref lastCoord, geomType);
        }
    }
}
