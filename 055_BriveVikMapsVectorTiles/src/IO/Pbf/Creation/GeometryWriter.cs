/*
 * Encodes a list of integer points as a vector tile command stream: one MoveTo for the first
 * point, one LineTo covering all the others, and a ClosePath for polygons. Each coordinate is
 * written as a zigzag-encoded delta from the previous point. The ref overloads carry that previous
 * point in and out, so several parts of one feature can be encoded in turn with continuous deltas.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Pbf.Creation
{
    static class GeometryWriter
    {
        const int MoveToCommand = 1;
        const int LineToCommand = 2;

        /// <summary>
        /// The count sits above the three low type bits: MoveTo with count 1 gives 9, and LineTo
        /// with count 3 gives 26.
        /// </summary>
        static uint GetCommand(int cmdType, int len)
        {
            return (uint)((len << 3) | cmdType);
        }

        public static List<uint> ConvertGeometry(List<Point> coords, Tile.GeomType geomType)
        {
            Point pt = default(Point);
            return ConvertGeometry(coords, ref pt, geomType);
        }

        public static List<uint> ConvertGeometry(List<Point> coords, ref Point lastCoord, Tile.GeomType geomType)
        {
            var result = new List<uint>();

            // An empty coords list throws here when coords[0] is read.
            int deltaX = coords[0].X - lastCoord.X;
            int deltaY = coords[0].Y - lastCoord.Y;
            lastCoord = coords[0];

            uint commandMoveTo = GetCommand(MoveToCommand, 1);
            result.Add(commandMoveTo);
            long zigZagX = ZigZag.Encode(deltaX);
            long zigZagY = ZigZag.Encode(deltaY);
            result.Add((uint)zigZagX);
            result.Add((uint)zigZagY);

            // A single point yields only the MoveTo and its pair, with no LineTo.
            if (coords.Count >= 2)
            {
                var commandLinetoLength = coords.Count - 1;
                var commandLineTo = GetCommand(LineToCommand, commandLinetoLength);
                result.Add(commandLineTo);
            }

            // Example from the origin: the line (2,3), (5,1) gives 9, 4, 6, 10, 6, 3.
            for (int ndx = 1; ndx < coords.Count; ndx++)
            {
                deltaX = coords[ndx].X - lastCoord.X;
                deltaY = coords[ndx].Y - lastCoord.Y;
                lastCoord = coords[ndx];

                long zigZagXx = ZigZag.Encode(deltaX);
                long zigZagYx = ZigZag.Encode(deltaY);
                result.Add((uint)zigZagXx);
                result.Add((uint)zigZagYx);
            }
            // A polygon ring ends with ClosePath (id 7, count 1).
            if (geomType == Tile.GeomType.Polygon)
                result.Add(GetCommand(7, 1));
            return result;
        }

        public static List<uint> ConvertGeometry(IEnumerable<Point> coords, Tile.GeomType geomType)
        {
            return ConvertGeometry(coords.ToList(), geomType);
        }

        public static List<uint> ConvertGeometry(IEnumerable<Point> coords, ref Point lastCoord, Tile.GeomType geomType)
        {
            return ConvertGeometry(coords.ToList(), ref lastCoord, geomType);
        }
    }
}
