/*
 * Recognizes Mapbox vector tile (.pbf) files and streams and rasterizes them into a Bitmap. The
 * stream check reads a couple of protobuf field headers as a quick filter, then parses the whole
 * tile, and always puts the stream back where it started. Conversion parses every layer, scales
 * each layer's extent onto the whole bitmap, and draws line strings with the pen and polygons with
 * the brush and pen taken from a PBFImageReaderArgs.
 */
using Mapbox.Vector.Tile;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats
{
    public class PBFImageHandler : IWFImageHandler
    {
        public bool CanHandleFile(string filename)
        {
            // Only the extension is checked, case-insensitively, so "tile.PBF" qualifies and the
            // file itself is never opened.
            if (string.Equals(Path.GetExtension(filename), ".pbf", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Length-delimited (String) and varint fields are accepted as the first field inside the
        /// outer message.
        /// </summary>
        private static bool IsWiretypeSupported(WireType wireType)
        {
            return wireType == WireType.String || wireType == WireType.Variant;
        }

        public bool CanHandleStream(Stream stream)
        {
            // Both are needed: the probe reads ahead and then rewinds.
            if (!stream.CanSeek || !stream.CanRead)
            {
                return false;
            }

            long position = stream.Position;
            try
            {
                using (ProtoReader protoReader = ProtoReader.Create(stream, null, null, -1L))
                {
                    // The top-level field must be length-delimited with a field number of at most
                    // 20, since a tile's layers are embedded messages; anything else rejects the
                    // stream without a full parse.
                    int fieldHeader = protoReader.ReadFieldHeader();
                    if (fieldHeader > 20 || protoReader.WireType != WireType.String)
                    {
                        return false;
                    }
                    // Stepping into that embedded message lets its first inner field be checked
                    // too.
                    SubItemToken subItem = ProtoReader.StartSubItem(protoReader);
                    fieldHeader = protoReader.ReadFieldHeader();
                    if (fieldHeader > 20 || !PBFImageHandler.IsWiretypeSupported(protoReader.WireType))
                    {
                        return false;
                    }
                }
                // The header checks are not conclusive on their own, so the stream is rewound and
                // parsed in full; it counts as a tile only if at least one layer comes back.
                stream.Position = position;
                List<VectorTileLayer> result = VectorTileParser.Parse(stream);
                TraceHelper.Assert(result.Count > 0, false);
                return result.Count > 0;
            }
            catch (Exception)
            {
                // Any parse error makes the stream count as not handled instead of propagating.
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns inside the using block, so
                // callers always get the stream back at its original position.
                stream.Position = position;
            }
        }

        public Image FromFile(string filename)
        {
            // The file is closed once FromStream returns; the Bitmap is drawn from the parsed
            // layers, not from the stream, so it stays usable.
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return FromStream(stream);
            }
        }

        public Image FromStream(Stream stream)
        {
            // Uses the default 256x256 ARGB output with the default pen and brush.
            return ConvertToImage(stream, new PBFImageReaderArgs());
        }

        public static Image ConvertToImage(Stream pbfStream, PBFImageReaderArgs args)
        {
            List<VectorTileLayer> list = VectorTileParser.Parse(pbfStream);
            // The caller owns the returned Bitmap and must dispose it.
            Bitmap bitmap = new Bitmap(args.OutputSize.Width, args.OutputSize.Height, args.OutputFormat);
            Rectangle destRect = new Rectangle(Point.Empty, bitmap.Size);
            _RenderArgs ra = new _RenderArgs();
            ra.Pen = args.Pen;
            ra.Brush = args.Brush;
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                foreach (VectorTileLayer item in list)
                {
                    // Maps the layer's square extent onto the full bitmap; e.g. an extent of 4096
                    // drawn into 256x256 pixels scales every coordinate by 1/16. Ending the
                    // container before the next layer resets the transform, so layers with
                    // different extents don't compound.
                    Rectangle srcRect = new Rectangle(Point.Empty, new Size((int)item.Extent, (int)item.Extent));
                    GraphicsContainer graphicsContainer = graphics.BeginContainer(destRect, srcRect, GraphicsUnit.Pixel);
                    foreach (VectorTileFeature vectorTileFeature in item.VectorTileFeatures)
                    {
                        PBFImageHandler.Render(vectorTileFeature, graphics, ra);
                    }
                    graphics.EndContainer(graphicsContainer);
                }
            }
            return bitmap;
        }

        private static void Render(VectorTileFeature f, Graphics g, _RenderArgs ra)
        {
            // Only line strings and polygons are drawn; point and unknown features fall through
            // and leave no mark.
            switch (f.GeometryType)
            {
                case Tile.GeomType.LineString:
                    PBFImageHandler.RenderLineString(f, g, ra);
                    break;
                case Tile.GeomType.Polygon:
                    PBFImageHandler.RenderPolygon(f, g, ra);
                    break;
            }
        }

        private static Point[] ToPointArray(List<Coordinate> koords)
        {
            // Coordinates are truncated to whole tile units here; scaling to pixels happens
            // afterwards in the container transform.
            return koords.Select((Coordinate _c) => new Point((int)_c.X, (int)_c.Y)).ToArray();
        }

        private static void RenderLineString(VectorTileFeature f, Graphics g, _RenderArgs ra)
        {
            // Without a pen a line string has nothing to draw with, so it is skipped; each part of
            // the geometry is drawn as its own open polyline.
            if (ra.Pen == null)
            {
                return;
            }
            for (int i = 0; i < f.Geometry.Count; i++)
            {
                g.DrawLines(ra.Pen, ToPointArray(f.Geometry[i]));
            }
        }

        private static void RenderPolygon(VectorTileFeature f, Graphics g, _RenderArgs ra)
        {
            if (ra.Pen == null && ra.Brush == null)
            {
                return;
            }
            // All rings go into one path, so with the path's default alternate fill mode an inner
            // ring inside an outer one is left unfilled as a hole. The fill comes before the
            // outline so the outline stays on top.
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                for (int i = 0; i < f.Geometry.Count; i++)
                {
                    graphicsPath.AddPolygon(ToPointArray(f.Geometry[i]));
                }
                if (ra.Brush != null)
                {
                    g.FillPath(ra.Brush, graphicsPath);
                }
                if (ra.Pen != null)
                {
                    g.DrawPath(ra.Pen, graphicsPath);
                }
            }
        }

        /// <summary>
        /// Holds this conversion's pen and brush, so Render and its helpers take one small argument
        /// instead of the whole reader args.
        /// </summary>
        private class _RenderArgs
        {
            public Pen Pen { get; set; }
            public Brush Brush { get; set; }
        }
    }
}
