using System;
using System.Collections.Generic;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
    /// <summary>
    /// A raster image of this drawing layer; mirrors the members of System.Drawing.Bitmap and
    /// adds the colour helpers the program uses. Implemented by the back ends (WFBitmap,
    /// SkiaBitmap).
    /// </summary>
    public interface IBitmap : IImage
    {
        IBitmap Clone(Rectangle rect, PixelFormat format);
        IBitmap Clone(RectangleF rect, PixelFormat format);
        Color GetPixel(int x, int y);
        void SetPixel(int x, int y, Color color);
        void SetResolution(float xDpi, float yDpi);
        void MakeTransparent();
        void MakeTransparent(Color transparentColor);
        BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format);
        BitmapData LockBits(Rectangle rect, ImageLockMode flags, PixelFormat format, BitmapData bitmapData);
        void UnlockBits(BitmapData bitmapdata);
        IntPtr GetHbitmap();
        IntPtr GetHbitmap(Color background);
        IntPtr GetHicon();

        /// <summary>
        /// Whether the bitmap holds the colour; DontKnow when the bitmap cannot tell.
        /// </summary>
        TriState ContainsColor(Color c);
        /// <summary>
        /// Returns a copy with 32 bits per pixel when the bitmap has 24, else this bitmap.
        /// </summary>
        IBitmap Enforce3ByteTo4Byte();
        bool IsCombinedHistogramSupported();
        List<CombinedHistogramEntry> GetCombinedHistogram();
        /// <summary>
        /// Sets the colour of each pixel from the colour table, indexed by its alpha value.
        /// </summary>
        void SetColorByAlphaValue(Color[] farben);
        void SetPixelValues(int[] pixelValues);
    }
}
