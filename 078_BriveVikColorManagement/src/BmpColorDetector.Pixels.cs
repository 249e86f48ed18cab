using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.ColorManagement
{
    /// <summary>
    /// What ProcessColors looks for.
    /// </summary>
    public enum BmpColorDetectorOptions
    {
        /// <summary>
        /// True as soon as one pixel has the colour (ARGB).
        /// </summary>
        PerformColorDetect,
        /// <summary>
        /// True when every pixel has the colour's red, green and blue; the alpha of the pixels is
        /// not compared.
        /// </summary>
        IgnoreAlphaColor
    }

    public partial class BmpColorDetector
    {
        private static bool ProcessColors(IBitmap img, Color c, BmpColorDetectorOptions options)
        {
            if (img == null)
                throw new ArgumentNullException(nameof(img));
            int width = img.Width, height = img.Height;
            if (width <= 0 || height <= 0)
                return false;

            int argb = c.ToArgb();
            int rgb = argb & 0x00FFFFFF;
            int[] row = new int[width];
            BitmapData data = img.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, width);
                    for (int x = 0; x < width; x++)
                    {
                        if (options == BmpColorDetectorOptions.PerformColorDetect)
                        {
                            if (row[x] == argb)
                                return true;
                        }
                        else if ((row[x] & 0x00FFFFFF) != rgb)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                img.UnlockBits(data);
            }
            return options != BmpColorDetectorOptions.PerformColorDetect;
        }
    }
}
