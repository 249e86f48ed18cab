/*
 * Two pixel helpers for the concatenator: one fills a bitmap's whole pixel memory with one byte
 * value, the other copies a source bitmap into a target at an offset, clipped to the area both
 * share. Both lock the pixel memory, work row by row through the stride and unlock in finally
 * blocks, so no bitmap stays locked after an exception.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
    public partial class BitmapConcatenator
    {
        /// <summary>
        /// Sets every byte of the bitmap's pixel memory to the prefill value.
        /// </summary>
        private unsafe void ClearBitmap(IBitmap bmp, byte prefill)
        {
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            try
            {
                // A bottom-up bitmap has a negative stride; its absolute value is the row length
                // in bytes, padding included, so the padding is filled too.
                int rowBytes = Math.Abs(bd.Stride);
                for (int y = 0; y < bd.Height; y++)
                {
                    byte* row = (byte*)bd.Scan0 + (long)y * bd.Stride;
                    for (int i = 0; i < rowBytes; i++)
                    {
                        row[i] = prefill;
                    }
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
        }

        /// <summary>
        /// Copies the source's pixels unchanged into the target at ptDest; the part that falls
        /// outside the target is left out. Both bitmaps have the same pixel format.
        /// </summary>
        private unsafe void BitBlt(IBitmap bmpTarget, IBitmap bmpSource, Point ptDest)
        {
            // A negative offset skips source pixels instead: for ptDest (-3, 5) the copy starts at
            // source column 3 and target row 5.
            int xSrc = Math.Max(0, -ptDest.X);
            int ySrc = Math.Max(0, -ptDest.Y);
            int xDst = Math.Max(0, ptDest.X);
            int yDst = Math.Max(0, ptDest.Y);
            // Width is what remains in both: a source 10 wide at x -3 into a target 8 wide gives
            // min(7, 8) = 7.
            int width = Math.Min(bmpSource.Width - xSrc, bmpTarget.Width - xDst);
            int height = Math.Min(bmpSource.Height - ySrc, bmpTarget.Height - yDst);
            if (width <= 0 || height <= 0)
            {
                return;
            }

            PixelFormat pf = bmpTarget.PixelFormat;
            int bytesPerPixel = pf.GetSizeInBits() / 8;
            BitmapData bdSrc = bmpSource.LockBits(new Rectangle(xSrc, ySrc, width, height), ImageLockMode.ReadOnly, pf);
            try
            {
                BitmapData bdDst = bmpTarget.LockBits(new Rectangle(xDst, yDst, width, height), ImageLockMode.WriteOnly, pf);
                try
                {
                    // The locked rectangles already start at the clipped offsets, so each row is
                    // copied from the start of its locked row.
                    long rowBytes = (long)width * bytesPerPixel;
                    for (int y = 0; y < height; y++)
                    {
                        byte* src = (byte*)bdSrc.Scan0 + (long)y * bdSrc.Stride;
                        byte* dst = (byte*)bdDst.Scan0 + (long)y * bdDst.Stride;
                        Buffer.MemoryCopy(src, dst, rowBytes, rowBytes);
                    }
                }
                finally
                {
                    bmpTarget.UnlockBits(bdDst);
                }
            }
            finally
            {
                bmpSource.UnlockBits(bdSrc);
            }
        }
    }
}
