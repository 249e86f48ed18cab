/*
 * Stores polygons and multi-part polygons in XML as a structure of count attributes plus one
 * binary coordinate payload under a "Koordinaten" element, and rebuilds them from it. On write,
 * the part counts go out as attributes first. Then every point is packed as X followed by Y into a
 * memory stream, which the writer helper stores under a fresh GUID-based ".geometry" name in the
 * geometries folder. On read, the counts come back from the attributes and are checked for
 * negative values, for sum overflow and against the payload length. The flat point array is then
 * attached to a new shape.
 */
using System;
using System.IO;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry;

namespace BriveVik.Maps.Providers.Geometry.Internal;

internal class ElleMexPolygonBinarySerializer
{
    /// <summary>
    /// Single shared instance; the private constructor stops further instances from being created.
    /// </summary>
    public static ElleMexPolygonBinarySerializer Instance { get; } = new ElleMexPolygonBinarySerializer();

    private ElleMexPolygonBinarySerializer()
    {
    }

    public void Write(PolyPolygonF fPoly, XmlWriter writer)
    {
        var ltWriter = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
        ltWriter.WriteAttributeString("PolyCount", fPoly.PolygonCount);

        // One "PointCount{i}" attribute per part (PointCount0, PointCount1, ...) lets the reader
        // split the flat point list back into parts in the same order.
        for (var i = 0; i < fPoly.PolygonCount; i++)
        {
            var part = fPoly.GetPolygon(i);
            ltWriter.WriteAttributeString($"PointCount{i}", part.PointCount);
        }

        var points = fPoly.TotalPoints;
        MemoryStream ms;
        BinaryWriter bw;
        var totalPointCount = fPoly.TotalPointCount;
        ms = new MemoryStream();
        bw = new BinaryWriter(ms);
        // TotalPoints holds all parts back to back; only the first TotalPointCount entries are
        // written, 8 bytes per point when read back as two singles.
        for (var i = 0; i < totalPointCount; i++)
        {
            bw.Write(points[i].X);
            bw.Write(points[i].Y);
        }

        bw.Flush();
        ms.Flush();
        // Writing left the stream position at the end; rewinding makes the helper consume the
        // payload from its first byte.
        ms.Seek(0L, SeekOrigin.Begin);
        ltWriter.Write(
            "Koordinaten",
            $"{Guid.NewGuid()}.geometry",
            ms,
            BriveVik.Common.Xml.FolderType.Geometries());
    }

    public void Write(PolygonF fPoly, XmlWriter writer)
    {
        BriveVik.Common.Logging.TraceHelper.Assert(false, "ungetesteter Code", false);
        var ltWriter = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
        ltWriter.WriteAttributeString("Count", fPoly.PointCount);
        ltWriter.WriteBaseClass(null);

        var points = fPoly.Points;
        // ReSharper disable once UseObjectOrCollectionInitializer
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        for (var i = 0; i < fPoly.PointCount; i++)
        {
            bw.Write(points[i].X);
            bw.Write(points[i].Y);
        }

        ms.Flush();
        ms.Seek(0L, SeekOrigin.Begin);
        ltWriter.Write(
            "Koordinaten",
            $"{Guid.NewGuid()}.geometry",
            ms,
            BriveVik.Common.Xml.FolderType.Geometries());
    }

    public PolyPolygonF ReadPolyPolygon(XmlReader reader)
    {
        var ltReader = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
        // All count attributes are read before ReadElements is called, mirroring the order in
        // which Write emits them. The 0 passed in is the fallback value.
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
            // Guards the running total against int overflow: with pointCount at int.MaxValue - 5,
            // a next count of 10 exceeds the remaining 5 and throws instead of wrapping negative.
            if (pointCounts[i] < 0 || pointCounts[i] > int.MaxValue - pointCount)
            {
                throw new InvalidDataException($"PointCount{i} ist ungültig");
            }

            pointCount += pointCounts[i];
        }

        byte[]? fileData = null;
        ltReader.ReadElements(null);

        fileData = ltReader.Read("Koordinaten", fileData, false);
        // Each point needs 8 bytes, so an 80-byte payload holds 10 points; 12 declared points
        // throw here, while surplus bytes are simply left unread.
        if (fileData != null && pointCount > fileData.Length / (2 * sizeof(float)))
        {
            throw new InvalidDataException("Koordinatendaten passen nicht zur Punktanzahl");
        }

        var points = new PointF[pointCount];
        // ReSharper disable once UseObjectOrCollectionInitializer
        var ms = new MemoryStream(fileData);
        var br = new BinaryReader(ms);
        for (var i = 0; i < pointCount; i++)
        {
            var x = br.ReadSingle();
            var y = br.ReadSingle();
            points[i] = new PointF(x, y);
        }

        var fPoly = new PolyPolygonF();
        // The per-part counts given to Attach must sum to the length of the point array, which the
        // summing loop above ensures.
        fPoly.Attach(points, pointCounts);
        return fPoly;
    }

    public PolygonF ReadPolygon(XmlReader reader)
    {
        BriveVik.Common.Logging.TraceHelper.Assert(false, "ungetesteter Code", false);
        var ltReader = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
        // The single polygon has one "Count" attribute instead of per-part counts.
        var count = ltReader.GetAttribute("Count", 0);

        byte[]? fileData = null;
        ltReader.ReadElements(null);

        fileData = ltReader.Read("Koordinaten", fileData, false);
        BriveVik.Common.Logging.TraceHelper.Assert(fileData.Length == count * 2 * sizeof(float));
        // Rejects a negative count or more points than the payload can hold at 8 bytes each.
        if (count < 0 || count > fileData.Length / (2 * sizeof(float)))
        {
            throw new InvalidDataException("Count ist ungültig");
        }

        var points = new PointF[count];
        var ms = new MemoryStream(fileData);
        var br = new BinaryReader(ms);
        for (var i = 0; i < count; i++)
        {
            var x = br.ReadSingle();
            var y = br.ReadSingle();
            points[i] = new PointF(x, y);
        }

        var fPoly = new PolygonF();
        fPoly.Attach(points);
        return fPoly;
    }
}
