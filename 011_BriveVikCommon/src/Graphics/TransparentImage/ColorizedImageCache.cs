/*
 * Produces recolored copies of images taken from GlobalImageCache by drawing each bitmap onto a
 * new bitmap with the ImageAttributes of a TransparentImageDrawAttributesSrc. Results are kept in
 * a static list searched linearly by filename and attributes, holding at most ten entries.
 * Metafiles are returned unchanged and other image types throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BriveVik.Common;
using System.Drawing.Imaging;

namespace BriveVik.Common.Graphics.TransparentImage
{
    public static class ColorizedImageCache
    {
        /// <summary>
        /// Static and shared by all callers; oldest entry first, since new entries are appended at
        /// the end.
        /// </summary>
        static LinkedList<_ColorizedImage> colorizedImagesCache
            = new LinkedList<_ColorizedImage>();

        public static Image GetColorizedImage(string filename, 
            TransparentImageDrawAttributesSrc tida, out bool colorized)
        {
            Image img = (Image)GlobalImageCache.GetImage(filename);
            colorized = false;
            // A metafile leaves colorized false, so the caller can tell that the attributes were
            // not applied.
            if (img is Metafile) return img;
            colorized = true;
            
            // colorized images cached
            for (LinkedListNode<_ColorizedImage> n = colorizedImagesCache.First;
                n != null; n = n.Next)
            {
                // A hit needs the same filename and tida.Equals, and does not move the entry, so
                // eviction follows insertion order rather than use.
                if (n.Value.filename == filename && n.Value.tida.Equals(tida))
                    return n.Value.colorizedImageInstance;
            }

            // otherwise add new _ColorizedImage entry...
            if (img is Bitmap)
            {
                Bitmap bmSrc = (Bitmap)img;
                Bitmap bmNew = new Bitmap(bmSrc);
                using (var g = System.Drawing.Graphics.FromImage(bmNew))
                {
                    PointF[] pt = new PointF[3];
                    pt[0] = new PointF(0, 0);
                    pt[1] = new PointF(bmSrc.Width, 0);
                    pt[2] = new PointF(0, bmSrc.Height);
                    // The three points map the whole source onto the top-left, top-right and
                    // bottom-left corners at the same size, so only the attributes change the
                    // pixels.
                    g.DrawImage(img, pt, new Rectangle(0, 0, bmSrc.Width, bmSrc.Height),
                        GraphicsUnit.Pixel, tida.ImageAttributes);
                }

                _ColorizedImage ca = new _ColorizedImage();
                ca.tida = tida;
                ca.filename = filename;
                ca.colorizedImageInstance = bmNew;
                colorizedImagesCache.AddLast(ca);
                // An eleventh entry pushes out the oldest one.
                if (colorizedImagesCache.Count > 10) colorizedImagesCache.RemoveFirst();
                return bmNew;
            }
            throw new NotSupportedException("Only bitmaps and metafiles can be colorized.");
        }
    }
}
