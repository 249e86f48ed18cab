/*
 * Decodes a vector tile command stream back into absolute integer points. Each command integer
 * holds a type in its low three bits and a repeat count above them. MoveTo starts a new ring,
 * LineTo extends it, and ClosePath repeats the ring's first point. A running cursor adds up
 * zigzag-decoded deltas across all rings, and the bounding box grows with every point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Pbf
{
    static class GeometryParser
    {
        public class ParseGeometryResult
        {
            public List<List<Drawing.Point>> Geometry { get; set; }
            public Rectangle Bounds { get; set; }
        }

        public static ParseGeometryResult ParseGeometry(List<uint> geom, Tile.GeomType geomType)
        {
            long x = 0, y = 0;
            List<Drawing.Point> ring = null;
            int len = geom.Count;
            var pairCount = geom.Sum(_n => (long) _n);
            var result = new List<List<Drawing.Point>>(20);
            uint cmd = 0;
            uint cmdType = 0;
            int i = 0;
            // Sets the starting capacity of each ring from the stream length, clamped to the range
            // 20 to 2000.
            int ringPointsToReserve = Math.Min(Math.Max(20, len), 2000);
            var bounds = Rectangle.EmptyGstv;
            while (i < len)
            {
                // Reads a new command only once the previous count is used up, and skips any
                // command whose count is zero.
                if (cmd <= 0)
                {
                    cmd = geom[i++];
                    cmdType = cmd & 0x7;
                    cmd >>= 3;
                    if (cmd == 0)
                        continue;
                    // ClosePath may have a count of at most 1. Any other count may not exceed the
                    // remaining coordinate pairs, so a count of 2 needs at least 4 more integers.
                    if (cmdType == 7 ? cmd > 1 : cmd > (uint)(len - i) / 2)
                        throw new ArgumentException("Invalid geometry command count", nameof(geom));
                }

                // Checked for every MoveTo point, so a MoveTo with count 3 yields three one-point
                // rings.
                if (cmd > 0 && cmdType == 1) // MoveTo
                {
                    ring = new List<Drawing.Point>(ringPointsToReserve);
                    result.Add(ring);
                }

                if (ring == null)
                    throw new ArgumentException("Geometry does not start with MoveTo", nameof(geom));

                if (cmdType == 7) // ClosePath
                {
                    // Point geometries and empty rings get no closing copy.
                    if ((geomType != Tile.GeomType.Point) && (ring.Count != 0))
                        ring.Add(ring[0]); // add synthetic closePoint
                    cmd--;
                }
                else
                {
                    var dx = geom[i++];
                    var dy = geom[i++];

                    cmd--;
                    long decodedX = ZigZag.Decode(dx);
                    long decodedY = ZigZag.Decode(dy);

                    x += decodedX;
                    y += decodedY;
                    var point = ToPoint(x, y);
                    ring.Add(point);

                    bounds.Insert(point);
                }
            }

            // When no point was inserted, the result reports Rectangle.Empty in place of the
            // starting value.
            if (bounds == Rectangle.EmptyGstv)
                bounds = Rectangle.Empty;

            return new ParseGeometryResult
            {
                Geometry = result,
                Bounds = bounds
            };
        }


        static Drawing.Point ToPoint(long x, long y)
        {
            // Throws when the accumulated cursor leaves the int range.
            if (x >= int.MinValue && x <= int.MaxValue &&
                y >= int.MinValue && y <= int.MaxValue)
            {
                return new Drawing.Point((int)x, (int)y);
            }
            throw new ArgumentOutOfRangeException("x/y", "x/y out of range");
        }


    }
}
