/*
 * Round-trips multi-part polylines through XML. The part structure is written as "PolyCount" and
 * "PointCount{i}" attributes, and all points go into one binary "Koordinaten" payload, each as X
 * followed by Y. Read takes the counts from the attributes, validates them, reads that many point
 * pairs from the payload and attaches them to a new polyline with the per-part counts.
 */
using System;
using System.IO;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Geometry.Internal;

    internal class PolylineBinarySerializer
    {
        /// <summary>
        /// Single shared instance; the private constructor prevents others.
        /// </summary>
        public static PolylineBinarySerializer Instance { get; } = new PolylineBinarySerializer();

        private PolylineBinarySerializer()
        {
        }

        public void Write(PolyPolylineF fPoly, XmlWriter writer)
        {
            var ltWriter = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            ltWriter.WriteAttributeString("PolyCount", fPoly.PolylineCount);

            // One attribute per part, in part order, so Read can restore the boundaries inside the
            // flat point list.
            for (var i = 0; i < fPoly.PolylineCount; i++)
            {
                var part = fPoly.GetPolyline(i);
                ltWriter.WriteAttributeString($"PointCount{i}", part.PointCount);
            }

            var points = fPoly.TotalPoints;
            MemoryStream ms;
            BinaryWriter bw;
            var totalPointCount = fPoly.TotalPointCount;
            ms = new MemoryStream();
            bw = new BinaryWriter(ms);
            for (var i = 0; i < totalPointCount; i++)
            {
                bw.Write(points[i].X);
                bw.Write(points[i].Y);
            }
            bw.Flush();
            ms.Flush();
            // Rewind after writing so the helper copies the payload from the start rather than
            // from the end position.
            ms.Seek(0L, SeekOrigin.Begin);
            ltWriter.Write(
                "Koordinaten",
                $"{Guid.NewGuid()}.geometry",
                ms,
                BriveVik.Common.Xml.FolderType.Geometries());
        }

        public PolyPolylineF Read(XmlReader reader)
        {
            var ltReader = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            var polyCount = ltReader.GetAttribute("PolyCount", 0);
            if (polyCount < 0)
            {
                throw new InvalidDataException("PolyCount ist ungültig");
            }

            var pointCounts = new int[polyCount];
            var pointCount = 0;
            for (var i = 0; i < polyCount; i++)
            {
                pointCounts[i] = ltReader.GetAttribute($"PointCount{i}", 0);
                // The bound keeps the running sum within int: if 100 points are already counted,
                // any further count above int.MaxValue - 100 throws.
                if (pointCounts[i] < 0 || pointCounts[i] > int.MaxValue - pointCount)
                {
                    throw new InvalidDataException($"PointCount{i} ist ungültig");
                }

                pointCount += pointCounts[i];
            }

            // ReSharper disable once RedundantAssignment
            byte[] fileData = null;
            ltReader.ReadElements(null);
            fileData = ltReader.Read("Koordinaten", fileData);
            // At 8 bytes per point, a 40-byte payload covers 5 points; a declared total of 6
            // throws, and extra bytes are ignored.
            if (fileData != null && pointCount > fileData.Length / (2 * sizeof(float)))
            {
                throw new InvalidDataException("Koordinatendaten passen nicht zur Punktanzahl");
            }

            var points = new PointF[pointCount];
            var ms = new MemoryStream(fileData);
            var br = new BinaryReader(ms);
            for (var i = 0; i < pointCount; i++)
            {
                var x = br.ReadSingle();
                var y = br.ReadSingle();
                points[i] = new PointF(x, y);
            }

            var fPoly = new PolyPolylineF();
            // Attach splits the flat array using the counts, whose sum equals the array length by
            // construction.
            fPoly.Attach(points, pointCounts);
            return fPoly;
        }
    }
