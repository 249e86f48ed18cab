using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// Describes the locked pixels of IBitmap.LockBits; mirrors System.Drawing.Imaging.BitmapData.
    /// </summary>
    public sealed class BitmapData
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int Stride { get; set; }

        public PixelFormat PixelFormat { get; set; }

        public IntPtr Scan0 { get; set; }

        public int Reserved { get; set; }
    }
}
