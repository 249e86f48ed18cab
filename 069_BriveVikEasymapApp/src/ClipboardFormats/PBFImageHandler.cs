/*
 * Recognises protobuf vector tile files, by the .pbf extension or by probing a stream, and
 * rasterises them into a bitmap. CanHandleStream first checks the first two protobuf field headers
 * cheaply, then parses the whole tile with VectorTileReader and accepts it only if it has at least
 * one layer, restoring the stream position in every case. ConvertToImage draws every layer's
 * features into a bitmap sized by PBFImageReaderArgs, mapping each layer's viewport onto the whole
 * image, and Render fills closed paths with the brush before outlining them with the pen.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.Graphics.Internal;
using BriveVik.Maps.VectorTiles.IO;
using BriveVik.WindowlessComponents;
using ProtoBuf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Brush = BriveVik.Drawing.Brush;
using Pen = BriveVik.Drawing.Pen;
using Point = System.Drawing.Point;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Rectangle = System.Drawing.Rectangle;
using GraphicsUnit = System.Drawing.GraphicsUnit;

namespace BriveVik.Easymap.App.ClipboardFormats
{
	public class PBFImageHandler : IWFImageHandler
	{
        public static bool EnablePBFImageHandler { get; set; }

		public bool CanHandleFile(string filename)
		{
            if (String.Equals(Path.GetExtension(filename), ".pbf", StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
		}

        /// <summary>
        /// Highest field number accepted in the header probe; a first field above 20 makes the
        /// stream be rejected.
        /// </summary>
        const int ADDITIONALS_MAXFIELD = 20;
        private static bool IsWiretypeSupported (WireType wireType) => 
            wireType == WireType.String || wireType == WireType.Variant;

        public bool CanHandleStream(Stream stream)
		{
            if (!stream.CanSeek || !stream.CanRead)
                return false;
            long start = stream.Position;

            try
            {
                using (ProtoReader.State pb = ProtoReader.State.Create(stream, null, null, -1))
                {
                    int field = pb.ReadFieldHeader();
                    // The first top-level field must be length-delimited so that StartSubItem can
                    // enter it as a sub-message.
                    if (field > ADDITIONALS_MAXFIELD || pb.WireType != WireType.String)
                        return false;

                    SubItemToken layerToken = pb.StartSubItem();
                    field = pb.ReadFieldHeader();
                    // Inside that sub-message the first field must be a string or a varint; any
                    // other wire type rejects the stream.
                    if (field > ADDITIONALS_MAXFIELD || !IsWiretypeSupported(pb.WireType))
                        return false;
                }

                // The probe reader has moved the stream, so it is rewound before the full parse
                // reads from the start.
                stream.Position = start;

                // veranlasse VTR.R() das ganze pbf bereits einmal zu laden, um eine Verfügbarkeit der geparsten Bilder zu garantieren
                // dabei wird im Erfolgsfall auch der Stream wieder auf Start gesetzt.
                var pbfImage = VectorTileReader.Read(stream);
                if (pbfImage == null)
                    return false;

                TraceHelper.Assert(pbfImage.Layers.Any());
                return pbfImage.Layers.Any();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs on success, rejection and exception alike, so the caller gets the stream
                // back at its original position.
                stream.Position = start;
            }

            return false;
		}

		public Image FromFile(string filename)
		{
            using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				return FromStream(stream);
		}

		public Image FromStream(Stream stream)
		{
            return ConvertToImage(stream, new PBFImageReaderArgs());
		}

        public static Image ConvertToImage(Stream pbfStream, PBFImageReaderArgs args)
        {
            IVectorTile img = VectorTileReader.Read(pbfStream);
            Bitmap bmp = new Bitmap(args.OutputSize.Width, args.OutputSize.Height, args.OutputFormat);
            var imgBounds = new Rectangle(Point.Empty, bmp.Size);

            var ra = new _RenderArgs();
            ra.Pen = args.Pen;
            ra.Brush = args.Brush;

            using (var gfx = Graphics.FromImage(bmp))
            {
                foreach (IVectorTileLayer layer in img.Layers)
                {
                    var viewport = layer.GetViewport().ToGDI();
                    // The container maps the layer's viewport rectangle onto the full bitmap,
                    // scaling tile coordinates to pixels; for example a 4096-unit viewport on a
                    // 256-pixel bitmap scales by 1/16.
                    var gfxContainer = gfx.BeginContainer(imgBounds, viewport, GraphicsUnit.Pixel);
                    foreach (IVectorTileFeature f in layer.VectorTileFeatures)
                    {
                        Render(f, gfx, ra);
                    }
                    // Ending the container restores the untransformed state before the next layer
                    // sets its own mapping.
                    gfx.EndContainer(gfxContainer);
                }
            }
            return bmp;
        }

        private class _RenderArgs
        {
            public Pen Pen { get; set; }
            public Brush Brush { get; set; }
        }
        static void Render(IVectorTileFeature f, Graphics g, _RenderArgs ra)
        {
            using (var x = VectorTileFeatureConversion.ToGraphicsPath(f, WinformsFactory.Default))
            {
                var wfg = new WFGraphics(g);
                // Only closed paths are filled; open paths are only outlined.
                if (x.IsClosed)
                    wfg.FillPath(ra.Brush, x.GraphicsPath);
                wfg.DrawPath(ra.Pen, x.GraphicsPath);
            }
        }
    }
}
