/*
 * Adapts a System.Drawing.Bitmap, held in the inherited img field, to the library's IBitmap.
 * Static factories build the wrapped bitmap from files, streams, other images, HBITMAP handles,
 * sizes or raw memory, and the sized factories rethrow an ArgumentException with their arguments
 * appended. Instance members cast img back to Bitmap and translate library types with ToGDI and
 * FromGDI. Histogram and pixel-value work goes to BitmapInspector and BitmapProcessing, with this
 * wrapper as input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using BriveVik.Drawing.Imaging;
using BriveVik.GDI.Interop;

namespace BriveVik.Drawing.Winforms
{
    public class WFBitmap : WFImage, IBitmap
    {
        public WFBitmap(System.Drawing.Bitmap b)
        {
            // Stores b itself, not a copy, so later changes to b show through this wrapper.
            img = b;
        }

        public override string ToString()
        {
            // Yields text such as [WFBitmap: Width=640, Height=480, PixelFormat=…], led by the
            // runtime type's name, so a subclass shows its own name.
            return string.Format("[{0}: Width={1}, Height={2}, PixelFormat={3}]", new object[]
            {
            GetType().Name,
            Width,
            Height,
            PixelFormat
            });
        }

        public override bool Equals(object? obj)
        {
            // Two wrappers are equal when their wrapped images are equal, so wrappers around the
            // same Bitmap instance compare equal; null or any other type gives false.
            return obj is WFBitmap && ((WFBitmap)obj).img.Equals(img);
        }

        public override int GetHashCode()
        {
            return img.GetHashCode();
        }

        public static WFBitmap FromFile(string file)
        {
            // Image.FromFile can return a non-bitmap image such as a metafile, and the cast below
            // then fails.
            System.Drawing.Image img = System.Drawing.Image.FromFile(file);
            try
            {
                return new WFBitmap((System.Drawing.Bitmap)img);
            }
            catch (InvalidCastException)
            {
                // Disposes the loaded image before rethrowing, so its file is not left open.
                img.Dispose();
                throw;
            }
        }

        public static WFBitmap? FromStream(System.IO.Stream stm)
        {
            if (stm == null) return null;
            System.Drawing.Image img = System.Drawing.Image.FromStream(stm);
            return new WFBitmap((System.Drawing.Bitmap)img);
        }

        public static WFBitmap FromImage(IImage img)
        {
            // Copies the pixels of the source's GDI image into a new Bitmap, so the result shares
            // no pixels with img.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img.ToGDI());
            return new WFBitmap(bitmap);
        }

        internal static IBitmap FromHbitmap(IntPtr hbmp)
        {
            // Image.FromHbitmap copies the pixels, so hbmp stays with the caller, who still has to
            // delete it.
            System.Drawing.Bitmap image = System.Drawing.Image.FromHbitmap(hbmp);
            return new WFBitmap(image);
        }

        public static WFBitmap Create8(int width, int height)
        {
            try
            {
                // The two-size constructor creates a 32bpp ARGB bitmap.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                // Keeps the GDI+ message and appends the sizes: for width=0, height=10 the message
                // ends in ", width=0, height=10", and the original exception becomes the inner
                // one.
                throw new ArgumentException(
                    string.Format("{0}, width={1}, height={2}", exc.Message, width, height),
                    exc);
            }
        }

        internal static IBitmap Create9(IImage img, Size newSize)
        {
            try
            {
                // Draws img scaled to newSize into a new bitmap.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img.ToGDI(), newSize.ToGDI());
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(
                    string.Format("{0}, newSize.Width={1}, newSize.Height={2}", exc.Message, newSize.Width, newSize.Height),
                    exc);
            }
        }

        internal static IBitmap Create10(int width, int height, PixelFormat format)
        {
            try
            {
                // The cast assumes that the library's PixelFormat values match the GDI+ enum
                // values.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, (System.Drawing.Imaging.PixelFormat)format);
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(
                    string.Format("{0}, width={1}, height={2}, format={3}", exc.Message, width, height, format),
                    exc);
            }
        }

        internal static IBitmap Create11(int width, int height, IGraphics g)
        {
            try
            {
                // The new bitmap takes its resolution from the given graphics.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, g.ToGDI());
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(
                    string.Format("{0}, width={1}, height={2}", exc.Message, width, height),
                    exc);
            }
        }

        internal static IBitmap Create12(IImage img, int width, int height)
        {
            try
            {
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img.ToGDI(), width, height);
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(
                    string.Format("{0}, width={1}, height={2}", exc.Message, width, height),
                    exc);
            }
        }

        internal static IBitmap Create13(int width, int height, int stride, PixelFormat format, IntPtr scan0)
        {
            try
            {
                // GDI+ uses the memory at scan0 directly, without copying, so that memory has to
                // stay valid and in place while the bitmap lives. stride is the byte length of one
                // row, for example 400 for 100 pixels of 32 bits.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, stride, (System.Drawing.Imaging.PixelFormat)format, scan0);
                return new WFBitmap(bitmap);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(
                    string.Format("{0}, width={1}, height={2}, stride={3}, format={4}", exc.Message, width, height, stride, format),
                    exc);
            }
        }

        internal static IBitmap CreateFromPixelValues(Size size, int[] pixelValues, Color[] colors)
        {
            return BitmapProcessing.CreateFromPixelValues(size, pixelValues, colors, WinformsFactory.Default);
        }

        public System.Drawing.Bitmap Bitmap => (System.Drawing.Bitmap)img;

        public override object Clone()
        {
            // Wraps a clone of the bitmap in a new wrapper instead of sharing img.
            return new WFBitmap((System.Drawing.Bitmap)((System.Drawing.Bitmap)img).Clone());
        }

        public IBitmap Clone(Rectangle rect, PixelFormat format)
        {
            return new WFBitmap(((System.Drawing.Bitmap)img).Clone(rect.ToGDI(), (System.Drawing.Imaging.PixelFormat)format));
        }

        public IBitmap Clone(RectangleF rect, PixelFormat format)
        {
            return new WFBitmap(((System.Drawing.Bitmap)img).Clone(rect.ToGDI(), (System.Drawing.Imaging.PixelFormat)format));
        }

        public IntPtr GetHbitmap()
        {
            // GetHbitmap creates a new GDI bitmap handle, which the caller must free with
            // DeleteObject.
            return ((System.Drawing.Bitmap)img).GetHbitmap();
        }

        public IntPtr GetHbitmap(Color background)
        {
            // Like the overload above, the returned handle has to be freed by the caller with
            // DeleteObject.
            return ((System.Drawing.Bitmap)img).GetHbitmap(background.ToGDI());
        }

        public IntPtr GetHicon()
        {
            // The icon handle is new, and the caller has to release it with DestroyIcon.
            return ((System.Drawing.Bitmap)img).GetHicon();
        }

        public Color GetPixel(int x, int y)
        {
            // Reads one pixel through GDI+ and converts it to the library's Color; an x or y
            // outside the bitmap throws.
            return ((System.Drawing.Bitmap)img).GetPixel(x, y).FromGDI();
        }

        public BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format)
        {
            // Each successful lock has to be paired with UnlockBits before the bitmap is drawn or
            // locked again.
            return ((System.Drawing.Bitmap)img).LockBits(rect.ToGDI(), (System.Drawing.Imaging.ImageLockMode)flags, (System.Drawing.Imaging.PixelFormat)format).FromGDI();
        }

        public BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format, BitmapData bitmapData)
        {
            // Passes the caller's bitmapData to GDI+ in its GDI form; this lock also needs a
            // matching UnlockBits.
            return ((System.Drawing.Bitmap)img).LockBits(rect.ToGDI(), (System.Drawing.Imaging.ImageLockMode)flags, (System.Drawing.Imaging.PixelFormat)format, bitmapData.ToGDI()).FromGDI();
        }

        public void MakeTransparent()
        {
            ((System.Drawing.Bitmap)img).MakeTransparent();
        }

        public void MakeTransparent(Color transparentColor)
        {
            ((System.Drawing.Bitmap)img).MakeTransparent(transparentColor.ToGDI());
        }

        public void SetPixel(int x, int y, Color color)
        {
            ((System.Drawing.Bitmap)img).SetPixel(x, y, color.ToGDI());
        }

        public void SetResolution(float xDpi, float yDpi)
        {
            ((System.Drawing.Bitmap)img).SetResolution(xDpi, yDpi);
        }

        /// <summary>
        /// Expects the data that the matching LockBits call returned.
        /// </summary>
        public void UnlockBits(BitmapData bitmapdata)
        {
            ((System.Drawing.Bitmap)img).UnlockBits(bitmapdata.ToGDI());
        }

        /// <see cref="BitmapInspector.IsCombinedHistogramSupported(IBitmap)"/>
        public bool IsCombinedHistogramSupported()
        {
            return BitmapInspector.IsCombinedHistogramSupported(this);
        }

        /// <see cref="BitmapInspector.GetCombinedHistogram(IBitmap)"/>
        public List<CombinedHistogramEntry> GetCombinedHistogram()
        {
            var gdi = BitmapInspector.GetCombinedHistogram(this);
            // Copies each inspector entry into a new CombinedHistogramEntry, keeping the order and
            // reserving the source list's capacity.
            var entries = new List<CombinedHistogramEntry>(gdi.Capacity);
            foreach (var g in gdi)
            {
                var gg = new CombinedHistogramEntry
                {
                    Farbe = g.Farbe,
                    Count = g.Count
                };
                entries.Add(gg);
            }
            return entries;
        }

        public void SetColorByAlphaValue(Color[] farben)
        {
            BitmapProcessing.SetColorByAlphaValue(this, farben);
        }

        public void SetPixelValues(int[] pixelValues)
        {
            BitmapProcessing.SetPixelValues(this, pixelValues);
        }

        public TriState ContainsColor(Color c)
        {
            return BitmapInspector.ContainsColor(this, c);
        }

        /// <summary>
        /// Erstellt aus dieser Bmp eine Kopie mit 4Byte-Pixelformat, falls sie ein 3Byte-Pixelformat hat, oder gibt diese selbst zurück.
        /// </summary>
        /// <returns>Eine neue Bitmap mit 4Byte-Pixelformat oder diese Bitmap.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Soll Kopie zurückgegeben werden")]
        public IBitmap Enforce3ByteTo4Byte()
        {
            // Only Format24bppRgb is converted; every other format returns this same wrapper, so
            // callers should dispose the result only when it differs from this.
            if (Image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                // Format32bppRgb stores 4 bytes per pixel and leaves the fourth byte unused, so no
                // alpha is introduced.
                var nuw = new System.Drawing.Bitmap(Image.Width, Image.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                using (var gra = System.Drawing.Graphics.FromImage(nuw))
                {
                    // Drawing into a rectangle of the bitmap's own size copies the pixels 1:1
                    // while the layout changes from 3 to 4 bytes.
                    gra.DrawImage(Image, new System.Drawing.Rectangle(0, 0, nuw.Width, nuw.Height));
                }
                return new WFBitmap(nuw);
            }
            return this;
        }
    }
}
