/*
 * Wraps a SkiaSharp bitmap behind the IBitmap interface, so drawing code can create, decode,
 * query, draw into and save images through Skia. Instances come from the two constructors or from
 * the FromStream, FromFile and Create11 factories, and each of these keeps the wrapped SKBitmap
 * plus the metafile output handed in. Width, height and pixel reads go live to that bitmap, while
 * the pixel format and the resolution used by GetBounds are kept in fields. Saving encodes through
 * Skia, either as a single PDF page or as an image format, and disposal frees the bitmap only when
 * AutoDispose is set.
 */
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;

namespace BriveVik.Drawing.Skia
{
    /// <summary>
    /// Skia image result class.
    /// </summary>
    public class SkiaBitmap : IBitmap
    {
        /// <summary>
        /// Guards Dispose so that a second call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The actual Skia image.
        /// </summary>
        internal SKBitmap bitmap;

        /// <summary>
        /// The output to which metafile results should be passed.
        /// </summary>
        internal IMetafileExport MetafileOutput { get; private set; }

        /// <summary>
        /// Initializes the image.
        /// </summary>
        /// <param name="bmp">The Skia image.</param>
        internal SkiaBitmap(SKBitmap bmp, IMetafileExport metafileOutput)
        {
            // A null bitmap is rejected here, so a failed decode in FromStream or FromFile
            // surfaces as ArgumentNullException rather than as an empty wrapper.
            if (bmp is null)
                throw new ArgumentNullException();
            this.bitmap = bmp;
            // The pixel format is derived once from the Skia image info and cached, so PixelFormat
            // never reads the bitmap again.
            _format = bmp.Info.FromSkia();
            MetafileOutput = metafileOutput;
        }

        /// <summary>
        /// Initializes the image.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="format">Pixelformat.</param>
        internal SkiaBitmap(int width, int height, PixelFormat format, IMetafileExport metafileOutput)
        {
            // Create new skbitmap of given format
            _format = format;
            (var skFormat, var skAlpha) = format.ToSkia();
            // The Skia color and alpha types come from converting the requested format, so the new
            // bitmap and the cached _format describe the same layout.
            this.bitmap = new SKBitmap(width, height, skFormat, skAlpha);
            MetafileOutput = metafileOutput;
        }

        /// <summary>
        /// Decodes an image from a stream and records the encoded format as RawFormat when Skia can
        /// report it.
        /// </summary>
        internal static SkiaBitmap FromStream(Stream stream, IMetafileExport metafileOutput)
        {
            // The codec takes over the stream and closes it, so the bitmap is decoded through
            // the same codec that then gives the encoded format.
            using (var codec = SKCodec.Create(stream))
            {
                // Decoding through the codec reuses the data that the codec has already read,
                // instead of reading the stream a second time.
                var bmp = SKBitmap.Decode(codec);
                var skr = new SkiaBitmap(bmp, metafileOutput);
                try
                {
                    // If the encoded format cannot be mapped, the exception is swallowed and
                    // RawFormat stays null, which later makes Save(string) fall back to PNG.
                    skr.RawFormat = codec.EncodedFormat.FromSkia();
                }
                catch (Exception)
                {
                    // no-op
                }
                return skr;
            }
        }

        /// <summary>
        /// Decodes an image file, then opens the same file a second time with a codec whose only
        /// purpose is to read its encoded format.
        /// </summary>
        internal static SkiaBitmap FromFile(string filename, IMetafileExport metafileOutput)
        {
            var bmp = SKBitmap.Decode(filename);
            var skr = new SkiaBitmap(bmp, metafileOutput);
            try
            {
                // Any failure while opening the codec or mapping its format is ignored, and
                // RawFormat is left null.
                using (var codec = SKCodec.Create(filename))
                {
                    skr.RawFormat = codec.EncodedFormat.FromSkia();
                }
            }
            catch (Exception)
            {
                // no-op
            }
            return skr;
        }

        /// <summary>
        /// Create a new image
        /// </summary>
        /// <param name="width">Width of the image to be created.</param>
        /// <param name="height">Height of the image to be created.</param>
        /// <param name="g">IGraphics instance.</param>
        /// <param name="metafileOutput">The output to which metafile results should be passed.</param>
        /// <returns>The new image instance.</returns>
        internal static SkiaBitmap Create11(int width, int height, IGraphics g, IMetafileExport metafileOutput)
        {
            // Builds a blank bitmap whose pixel layout matches the backing image of the given
            // graphics, and uses 32bpp ARGB when the graphics has no backing image.
            try
            {
                // Create new image info
                var (skType, skAlpha) = (g.GetBackingImage()?.PixelFormat ?? PixelFormat.Format32bppArgb).ToSkia();
                var skInfo = new SKImageInfo(width, height, skType, skAlpha);
                var bmp = new SKBitmap(skInfo);
                var r = new SkiaBitmap(bmp, metafileOutput);
                return r;
            }
            catch (ArgumentException ae)
            {
                // An ArgumentException from the conversion or from Skia is rethrown with the
                // requested size appended, and the original is kept as the inner exception.
                throw new ArgumentException($"{ae.Message}, width={width}, height={height}", ae);
            }
        }

        /// <summary>
        /// Drawing is delegated to SkiaGraphics, which is built over this instance.
        /// </summary>
        public IGraphics CreateGraphics() => SkiaGraphics.FromImage(this);

        public int Flags => throw new NotImplementedException();

        public Guid[] FrameDimensionsList => throw new NotImplementedException();

        /// <summary>
        /// Width and Height read the wrapped bitmap each time, so they always match its current
        /// pixel size.
        /// </summary>
        public int Height => bitmap.Height;

        /// <summary>
        /// Both resolution properties report a fixed 96 and do not follow SetResolution.
        /// </summary>
        public float HorizontalResolution => 96;

        public ColorPalette Palette { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public SizeF PhysicalDimension => new SizeF(bitmap.Width, bitmap.Height);

        private readonly PixelFormat _format;
        public PixelFormat PixelFormat => _format;

        public int[] PropertyIdList => throw new NotImplementedException();

        public PropertyItem[] PropertyItems => throw new NotImplementedException();

        /// <inheritdoc/>
        public ImageFormat RawFormat { get; private set; }

        /// <summary>
        /// Size goes through Width and Height and so reflects the live bitmap dimensions.
        /// </summary>
        public Size Size => new Size(Width, Height);

        public object Tag { get; set; }

        public float VerticalResolution => 96;

        public int Width => bitmap.Width;

        public bool AutoDispose { get; set; }

        /// <inheritdoc/>
        public IDrawingFactory DrawingFactory => SkiaFactory.Default;

        public IBitmap Clone(RectangleF rect, PixelFormat format) => throw new NotImplementedException();

        public IBitmap Clone(Rectangle rect, PixelFormat format) => throw new NotImplementedException();

        public object Clone() => throw new NotImplementedException();

        public TriState ContainsColor(Color c) => throw new NotImplementedException();

        /// <summary>
        /// Resolution in dots per inch that GetBounds uses to turn pixels into physical units, 96
        /// until SetResolution changes it.
        /// </summary>
        private float _xDpi = 96;
        private float _yDpi = 96;

        /// <summary>
        /// Returns the image rectangle in the requested unit; World is rejected, and pageUnit is
        /// never changed even though it is passed by ref.
        /// </summary>
        public RectangleF GetBounds(ref GraphicsUnit pageUnit)
        {
            if (pageUnit == GraphicsUnit.World)
                throw new ArgumentOutOfRangeException(nameof(pageUnit));
            if (pageUnit == GraphicsUnit.Pixel)
                return new RectangleF(0, 0, bitmap.Width, bitmap.Height);
            // Pixels divided by dpi give inches, for example 192 pixels at 96 dpi give a width of
            // 2.
            var result = new RectangleF(0, 0, bitmap.Width / _xDpi, bitmap.Height / _yDpi);

            // Inches are scaled by the unit's count per inch, so with a factor of 72 the 2-inch
            // width from above becomes 144.
            var factor = BriveVik.Drawing.CommonSupport.GraphicsUnitSupport.GetUnitsPerInch(pageUnit);
            result.Width *= factor;
            result.Height *= factor;
            return result;
        }

        /// <inheritdoc/>
        public List<CombinedHistogramEntry> GetCombinedHistogram() => throw new NotImplementedException();

        public int GetFrameCount(FrameDimension dimension) => throw new NotImplementedException();

        public IntPtr GetHbitmap() => throw new NotImplementedException();
        public IntPtr GetHbitmap(Color background) => throw new NotImplementedException();

        public IntPtr GetHicon() => throw new NotImplementedException();

        public Color GetPixel(int x, int y)
        {
            // The Skia color is converted into the library's Color type, and coordinate checks are
            // left to Skia.
            var sc = this.bitmap.GetPixel(x, y);
            var lc = sc.FromSkia();
            return lc;
        }

        public PropertyItem GetPropertyItem(int propid) => throw new NotImplementedException();

        public IImage GetThumbnailImage(int thumbWidth, int thumbHeight, GetThumbnailImageAbort callback, IntPtr callbackData) => throw new NotImplementedException();

        /// <inheritdoc/>
        public bool IsCombinedHistogramSupported() => throw new NotImplementedException();

        public BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format) => throw new NotImplementedException();

        public BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format, BitmapData bitmapData) => throw new NotImplementedException();

        public void MakeTransparent() => throw new NotImplementedException();

        public void MakeTransparent(Color transparentColor) => throw new NotImplementedException();

        public IImage PrepareDraw(bool usesTransparentColorReplacement) => throw new NotImplementedException();

        public void RemovePropertyItem(int propid) => throw new NotImplementedException();

        public void RotateFlip(RotateFlipType rotateFlipType) => throw new NotImplementedException();

        /// <summary>
        /// Without a known encoded format, for example after a stream whose format could not be
        /// mapped, the file is written as PNG.
        /// </summary>
        public void Save(string filename) => Save(filename, RawFormat ?? ImageFormat.Png);

        public void Save(Stream stream, ImageFormat format)
        {
            // The PDF pseudo-format writes a single page the size of the bitmap in pixels, with
            // the image drawn at the origin.
            if (format == ImageFormat.SkiaPDF)
            {
                // save as pdf
                using (var doc = SKDocument.CreatePdf(stream))
                {
                    using (var canvas = doc.BeginPage(bitmap.Width, bitmap.Height))
                        // Image ins PDF malen
                        canvas.DrawBitmap(bitmap, 0, 0);
                }
            }
            else
            {
                // save normally
                using (var img = SKImage.FromBitmap(bitmap))
                {
                    // Quality 100 is the highest Skia encoding quality; lossless formats ignore
                    // it.
                    var data = img.Encode(format.ToSkia(), 100);
                    data.SaveTo(stream);
                }
            }
        }

        public void Save(string filename, ImageFormat format)
        {
            // The whole image is encoded into memory first, so an encoding exception leaves the
            // target file untouched.
            using (var ms = new MemoryStream())
            {
                Save(ms, format);
                File.WriteAllBytes(filename, ms.ToArray());
            }
        }

        public int SelectActiveFrame(FrameDimension dimension, int frameIndex) => throw new NotImplementedException();

        public void SetColorByAlphaValue(Color[] farben) => throw new NotImplementedException();

        public void SetPixel(int x, int y, Color color) => throw new NotImplementedException();

        public void SetPixelValues(int[] pixelValues) => throw new NotImplementedException();

        public void SetPropertyItem(PropertyItem propitem) => throw new NotImplementedException();

        /// <summary>
        /// Only GetBounds reads the stored values.
        /// </summary>
        public void SetResolution(float xDpi, float yDpi)
        {
            _xDpi = xDpi;
            _yDpi = yDpi;
        }

        public void UnlockBits(BitmapData bitmapdata) => throw new NotImplementedException();

        /// <summary>
        /// The bitmap is disposed only when AutoDispose is true; otherwise whoever supplied it
        /// keeps ownership.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (AutoDispose)
                        bitmap?.Dispose();
                }

                // The flag is set even when the bitmap is left alive, so later calls do nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in der Methode "Dispose(bool disposing)" ein.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// No conversion is done; the same instance is returned.
        /// </summary>
        public IBitmap Enforce3ByteTo4Byte() => this;
    }
}
