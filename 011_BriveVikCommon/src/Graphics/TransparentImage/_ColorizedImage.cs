using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System.Drawing.Imaging;


namespace BriveVik.Common.Graphics.TransparentImage
{
    using Brushes = System.Drawing.Brushes;
    /// <summary>
    /// Cache entry keyed by filename and draw attributes; the colorized image rides along and takes
    /// no part in equality.
    /// </summary>
    class _ColorizedImage
    {
        public string filename;
        public TransparentImageDrawAttributesSrc tida;
        public Image colorizedImageInstance;

        /// <summary>
        /// Throws InvalidCastException for a non-_ColorizedImage argument. tida is compared by
        /// reference here, while the cache lookup calls tida.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            _ColorizedImage ca = (_ColorizedImage)obj;
            if (!filename.Equals(ca.filename)) return false;
            if (tida != ca.tida) return false;
            return true;
        }

        /// <summary>
        /// XOR of both hashes; a null field contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            int i;
            i = 0;
            if (filename != null) i ^= filename.GetHashCode();
            if (tida != null) i ^= tida.GetHashCode();
            return i;
        }


        /// <summary>
        /// Shared 300x300 scratch bitmap. Not thread-safe, and MetafileToTmpBitmap may replace it
        /// with another size.
        /// </summary>
        static Bitmap bmpTemp = new Bitmap(300, 300);

        public static void DrawImage(System.Drawing.Graphics g, Image img, RectangleF dest, ImageAttributes attr)
        {
            PointF[] ptDest = new PointF[3];
            ptDest[0] = new PointF(dest.Left, dest.Top);
            ptDest[1] = new PointF(dest.Right, dest.Top);
            ptDest[2] = new PointF(dest.Left, dest.Bottom);
            GraphicsUnit gu = GraphicsUnit.Pixel;
            // Source bounds come in pixels so they match the GraphicsUnit.Pixel passed to
            // DrawImage.
            RectangleF rtSrc = img.GetBounds(ref gu);

            // Transform to device coordinates. Then reset transformation. Have to 
            // do this because when DrawImage with parallelepiped, the transformatinMatrix is 
            // incorporated into the Parallelepiped, and so the image ends up mirrored 
            // and rotated 180°. Setting it to identity before drawing the image fixes this.
            using (Matrix mCurrent = g.Transform) mCurrent.TransformPoints(ptDest);
            // Keep the old transform so it can be restored after drawing in device space.
            Matrix mOriginal = g.Transform;
            using (Matrix mIdentity = new Matrix()) g.Transform = mIdentity;
            
            g.DrawImage(img, ptDest, rtSrc, GraphicsUnit.Pixel, attr);
            g.Transform = mOriginal;
            mOriginal.Dispose();
        }

        public static void DrawMetafile(System.Drawing.Graphics g, Metafile mf, RectangleF dest, ImageAttributes attr)
        {
            // DrawImage sucks for metafiles: Ups the resoltion of the metafile. 
            // So to draw a metafile, it needs to be rendered into a bitmap first.

            // While calculating the size and transformations for the bitmap, skip 
            // translation and rotation as that happens when the bitmap is drawn 
            // anyway.
            RectangleF rt = RectangleOps.TransformRect(dest, g);
            // Clamp to 300 keeping the aspect ratio. 600x150 becomes 300x75.
            float width = rt.Width;
            float height = rt.Height;
            if (width > 300) { height = height * 300 / width; width = 300; }
            if (height > 300) { width = width * 300 / height; height = 300; }

            if (bmpTemp.Width < width || bmpTemp.Height < height)
            {
                bmpTemp.Dispose();
                bmpTemp = new Bitmap(300, 300);
            }
            // Centers the drawing in the scratch bitmap. A 300x75 image gets dx = 0 and dy = 112.
            int dx = (int)((bmpTemp.Width - width) / 2);
            int dy = (int)((bmpTemp.Height - height) / 2);
            try
            {
                System.Drawing.Graphics gTemp = System.Drawing.Graphics.FromImage(bmpTemp);
                // YellowGreen is the key colour. It is filled first and made transparent
                // afterwards, so any real YellowGreen pixels in the metafile vanish too.
                gTemp.FillRectangle(Brushes.YellowGreen, new Rectangle(0, 0, bmpTemp.Width, bmpTemp.Height));
                gTemp.SmoothingMode = SmoothingMode.AntiAlias;
                gTemp.DrawImage(mf, new Rectangle(dx, dy, (int)width, (int)height));
                gTemp.Dispose();
                bmpTemp.MakeTransparent(Color.YellowGreen);

                PointF[] ptDest = new PointF[3];
                ptDest[0] = new PointF(dest.Left, dest.Top);
                ptDest[1] = new PointF(dest.Right, dest.Top);
                ptDest[2] = new PointF(dest.Left, dest.Bottom);
                // Only the centered sub-rectangle is copied back to the requested destination.
                g.DrawImage(bmpTemp, ptDest, new Rectangle(dx, dy, (int)width, (int)height),
                    GraphicsUnit.Pixel, attr);
            }
            catch (Exception e)
            {
                // Errors are traced and swallowed, so nothing is drawn and the caller gets no
                // exception.
                TraceHelper.TraceError(e, true);
            }
        }

        /// <summary>
        /// Efficiently drawing WMF files is bad habit. We use a temporary 
        /// bitmap to increase performance. Obviously, this comes at the 
        /// cost, that rotated WMF files have bad quality.
        /// </summary>
        public static Image MetafileToTmpBitmap(Metafile mf, System.Drawing.Graphics g)
        {
            // While calculating the size and transformations for the bitmap, skip 
            // translation and rotation as that happens when the bitmap is drawn 
            // anyway.
            RectangleF rt = RectangleOps.TransformRect(new RectangleF(0, 0, mf.Width, mf.Height), g);
            float width = rt.Width;
            float height = rt.Height;
            if (width > 300) { height = height * 300 / width; width = 300; }
            if (height > 300) { width = width * 300 / height; height = 300; }

            // Reuse instance, if size is the same.
            if (bmpTemp.Width != (int)width || bmpTemp.Height != height)
            {
                bmpTemp.Dispose();
                bmpTemp = new Bitmap((int)width, (int)height);
            }

            // After a reallocation the bitmap equals the clamped size, giving offsets of 0 or
            // close to it.
            int dx = (int)((bmpTemp.Width - width) / 2);
            int dy = (int)((bmpTemp.Height - height) / 2);
            System.Drawing.Graphics gTemp = System.Drawing.Graphics.FromImage(bmpTemp);
            gTemp.Clear(Color.YellowGreen);
            gTemp.SmoothingMode = SmoothingMode.AntiAlias;
            gTemp.DrawImage(mf, new Rectangle(dx, dy, (int)width, (int)height));
            gTemp.Dispose();

            bmpTemp.MakeTransparent(Color.YellowGreen);
            // Returns the shared static bitmap. The next call may overwrite or dispose it, so
            // callers must not hold or dispose it.
            return bmpTemp;
        }
    }

}
