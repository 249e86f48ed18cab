/*
 * Bitmap images are recoloured with the draw attributes' ImageAttributes and the results cached,
 * while metafiles are returned unchanged. A comparer orders TransparentImage objects by file name.
 * _ColorizedImage is the cache entry and also carries static helpers that draw an image or
 * metafile directly in device pixels. Metafiles are rendered into one shared scratch bitmap whose
 * YellowGreen background is made transparent, and that bitmap is reused and possibly replaced
 * across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
    using Brushes = BriveVik.Drawing.Brushes;
    /// <summary>
    /// Zwischenspeicherung der Colorized Images
    /// </summary>
    internal static class ColorizedImageCache
    {
        /// <summary>
        /// Entries are appended at the end, so the first node is always the oldest insertion.
        /// </summary>
        private static LinkedList<_ColorizedImage> colorizedImagesCache = new LinkedList<_ColorizedImage>();

        /// <summary>
        /// colorized reports whether the result is a recoloured copy (true) or the original image
        /// (false).
        /// </summary>
        public static IImage GetColorizedImage(string filename, TransparentImageDrawAttributesSrc tida, out bool colorized, IDrawingFactory fact)
        {
            var img = GlobalImageCache.GetImage(filename);

            colorized = false;
            if (img is Drawing.Imaging.IMetafile) //Metafiles sind zu schlecht colorierbar.
            {
                return img;
            }

            colorized = true;
            // Lookup matches the file name and tida.Equals, not _ColorizedImage.Equals.
            for (var n = colorizedImagesCache.First; n != null; n = n.Next)
            {
                if (n.Value.filename == filename && n.Value.tida.Equals(tida))
                {
                    return n.Value.colorizedImageInstance;
                }
            }


            if (img is IBitmap)
            {
                var bmp = (IBitmap)img;
                // An empty bitmap of the same size is created first so that the recoloured image
                // is drawn onto a separate bitmap and the cached source image stays untouched.
                IBitmap imgDraw = fact.CreateBitmap(bmp.Width, bmp.Height);
                {
                    IGraphics gNew = fact.CreateGraphics(imgDraw);
                    // The three points are the upper-left, upper-right and lower-left destination
                    // corners at the bitmap's own size, so only the ImageAttributes change the
                    // pixels.
                    PointF[] pts = new PointF[3]; pts[0] = new PointF(0, 0); pts[1] = new PointF(bmp.Width, 0); pts[2] = new PointF(0, bmp.Height);
                    gNew.DrawImage(img, pts, new Rectangle(0, 0, bmp.Width, bmp.Height), Drawing.GraphicsUnit.Pixel, tida.ImageAttributes);
                    gNew.Dispose();
                }
                _ColorizedImage cid = new _ColorizedImage();
                cid.tida = tida;
                cid.filename = filename;
                cid.colorizedImageInstance = imgDraw;
                colorizedImagesCache.AddLast(cid);
                // At most 10 entries; the eleventh insertion drops the oldest, and cache hits do
                // not refresh an entry's position.
                if (colorizedImagesCache.Count > 10)
                {
                    colorizedImagesCache.RemoveFirst();
                }

                return imgDraw;
            }
            else
            {
                // A missing image throws NotSupportedException without a message; any other
                // non-bitmap type is named in the message.
                if (img != null)
                    throw new NotSupportedException(img.GetType().Name);
                else
                    throw new NotSupportedException();
            }
        }
    }

    public class TransparentImageComparer : IComparer
    {
        public static TransparentImageComparer Instance = new TransparentImageComparer();

        public int Compare(object x, object y)
        {
            // Nulls sort before any image, and two nulls are equal.
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            // Non-null arguments that are not TransparentImage throw InvalidCastException; names
            // are compared with Comparer.Default, which for strings uses the current culture.
            return Comparer.Default.Compare(((TransparentImage)x).FileName, ((TransparentImage)y).FileName);
        }
    }

    /// <summary>
    /// colorized-Objekt für den Zwischenspeicher
    /// </summary>
    internal class _ColorizedImage
    {
        public string filename;
        public TransparentImageDrawAttributesSrc tida;

        public IImage colorizedImageInstance;


        /// <summary>
        /// Throws if obj is null or another type or if filename is null; tida must be the very same
        /// instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            _ColorizedImage ci = (_ColorizedImage)obj;
            if (!filename.Equals(ci.filename))
                return false;
            if (tida != ci.tida) //REFERENZgleichheit.
                return false;

            return true;
        }

        /// <summary>
        /// XOR of the two hashes, 0 when both fields are null; equal entries share filename and the
        /// tida reference, so their hashes match.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 0;
            unchecked
            {
                if (filename != null)
                    i = i ^ filename.GetHashCode();
                if (tida != null)
                    i = i ^ tida.GetHashCode();
            }
            return i;
        }


        /// <summary>
        /// Malt ein Image mit schmierfreier Interpolation. Nicht mit 
        /// <code>TransparentImage.Draw()</see> verwenden.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="img"></param>
        /// <param name="dest"></param>
        /// <param name="attr"></param>
        public static void DrawImage(IGraphics g, IImage img, RectangleF dest, Drawing.Imaging.ImageAttributes attr)
        {
            PointF[] lip = new PointF[3];
            lip[0] = new PointF(dest.Left, dest.Top);
            lip[1] = new PointF(dest.Right, dest.Top);
            lip[2] = new PointF(dest.Left, dest.Bottom);
            var u = GraphicsUnit.Pixel;
            var src = img.GetBounds(ref u);
            //userTransform ist in lip nicht enthalten.
            g.Transform.TransformPoints(lip);

            // Restoring in finally keeps the caller's transform even if DrawImage throws.
            var old = GraphicsStateHelper.SaveTransform(g);
            try
            {
                g.ResetTransform();
                g.DrawImage(img, lip, src, GraphicsUnit.Pixel, attr);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, old);
            }
        }


        /// <summary>
        /// Scratch bitmap shared by DrawMetafile and MetafileToTmpBitmap; the latter may replace it
        /// with one of another size.
        /// </summary>
        static IBitmap bmpTemp = Factories.Instance.CreateBitmap(300, 300); //Image ist nicht transzendent. ImageAttributes werden ausgewertet.
        public static void DrawMetafile(IGraphics g, Drawing.Imaging.IMetafile mf, RectangleF dest, Drawing.Imaging.ImageAttributes attr)
        {
            RectangleF rectTran = RectangleOps.TransformRect(dest, g);

            //VIRTUELL UND ECHT KANN UNTERSCHIEDLICH SEIN!
            //ZEICHNEN DER URSPRUNGSTOLERANZ:
            //Maximal 300 pt groß.
            float width = rectTran.Width;
            float height = rectTran.Height;
            // Keeps the aspect ratio within 300: a 600x150 target becomes 300x75, and a 100x400
            // target becomes 75x300.
            if (width > 300)
            {
                height = height * 300 / width;
                width = 300;
            }
            if (height > 300)
            {
                width = width * 300 / height;
                height = 300;
            }
            if (bmpTemp.Width != 300 || bmpTemp.Height != 300)
            {
                bmpTemp.Dispose();
                bmpTemp = g.DrawingFactory.CreateBitmap(300, 300);
            }
            // Centres the picture on the scratch bitmap: 300x75 gives xOffset 0 and yOffset 112.
            int xOffset = (int)((bmpTemp.Width - width) / 2);
            int yOffset = (int)((bmpTemp.Height - height) / 2);

            try
            {
                // Exceptions during rendering are logged and swallowed, so nothing is drawn and
                // the caller is not told.
                var gTemp = g.DrawingFactory.CreateGraphics(bmpTemp);
                // mittelgelb
                gTemp.FillRectangle(Brushes.YellowGreen, new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height));
                gTemp.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Uses the scratch bitmap's own size for the offsets; it is set back to 300x300
                // above if MetafileToTmpBitmap has shrunk it.
                gTemp.DrawImage(mf, new Rectangle(xOffset, yOffset, (int)width, (int)height));
                gTemp.Dispose();
                // Every pixel of exactly that colour becomes transparent, including any the
                // metafile itself drew in YellowGreen.
                bmpTemp.MakeTransparent(Color.YellowGreen);


                PointF[] lip = new PointF[3];
                lip[0] = new PointF(dest.Left, dest.Top);
                lip[1] = new PointF(dest.Right, dest.Top);
                lip[2] = new PointF(dest.Left, dest.Bottom);
                //userTransform ist in lip nicht enthalten.
                g.DrawImage(bmpTemp, lip, new Rectangle(xOffset, yOffset, (int)width, (int)height), GraphicsUnit.Pixel, attr);
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Kopiert die Metafile in ein temporäres Image. 
        /// Achtung! - Skalierung erfolgt bezogen auf den Drawing-Display
        /// </summary>
        /// <param name="mf">das Metafile</param>
        /// <param name="g">Grafik, deren Transformation die Größe bestimmt</param>
        public static IImage MetafileToTmpBitmap(Drawing.Imaging.IMetafile mf, IGraphics g)
        {
            //VIRTUELL UND ECHT KANN UNTERSCHIEDLICH SEIN!
            //ZEICHNEN DER URSPRUNGSTOLERANZ:
            //Maximal 300 pt groß.
            RectangleF rectTran = RectangleOps.TransformRect(new RectangleF(0, 0, mf.Width, mf.Height), g);
            // Same 300 cap as DrawMetafile, but the scratch bitmap is then sized to the capped
            // width and height instead of 300x300.
            float width = rectTran.Width;
            float height = rectTran.Height;
            if (width > 300)
            {
                height = height * 300 / width;
                width = 300;
            }
            if (height > 300)
            {
                width = width * 300 / height;
                height = 300;
            }
            // A new bitmap replaces the shared one whenever the size differs, so the previous
            // instance is disposed.
            if (bmpTemp.Width != (int)width || bmpTemp.Height != height)
            {
                bmpTemp.Dispose();
                bmpTemp = g.DrawingFactory.CreateBitmap((int)width, (int)height);
            }
            // With the bitmap sized to the picture, these offsets normally come out as 0.
            int xOffset = (int)((bmpTemp.Width - width) / 2);
            int yOffset = (int)((bmpTemp.Height - height) / 2);

            var gTemp = g.DrawingFactory.CreateGraphics(bmpTemp);
            gTemp.Clear(Color.YellowGreen);
            gTemp.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gTemp.DrawImage(mf, new Rectangle(xOffset, yOffset, (int)width, (int)height));
            gTemp.Dispose();
            bmpTemp.MakeTransparent(Color.YellowGreen);

            // The shared bitmap itself is returned, so a later call to either metafile helper can
            // dispose or redraw it; use it before the next such call.
            return bmpTemp;
        }
    }
}
