/*
 * Keeps one bitmap per size in a shared instance. The first request for a size creates that bitmap
 * through the given factory, and later requests return the same object.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.CommandSupport.Controls {
    public class PlaceholderBitmapCache {
        Dictionary< Drawing.Size, IBitmap > m_createdBitmaps =
            new Dictionary< Drawing.Size, IBitmap >();

        public static PlaceholderBitmapCache Instance
        {
            get;
            private set;
        } = new PlaceholderBitmapCache();

        public IBitmap GetBitmap(Drawing.Size s, IDrawingFactory fact) {
            IBitmap bmp;
            if( m_createdBitmaps.TryGetValue(s, out bmp) )
                return bmp;

            bmp = fact.CreateBitmap(s.Width, s.Height);
            // Cached before filling. A later call for the same size returns this bitmap and never
            // uses the factory it was passed.
            m_createdBitmaps[s] = bmp;

            FillBitmapContent(bmp, fact);

            return bmp;
        }

        static void FillBitmapContent(IBitmap bmp, IDrawingFactory fact) {
        }

        /// <summary>
        /// Drops the references without disposing the bitmaps, so the next request for each size
        /// creates a new one.
        /// </summary>
        public void Clear() {
            m_createdBitmaps.Clear();
        }
    }
}
