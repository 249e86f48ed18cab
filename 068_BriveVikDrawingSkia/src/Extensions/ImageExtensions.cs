/*
 * Converts library images into Skia bitmaps. Skia bitmaps pass through and metafiles go to their
 * own overload. Bitmaps are locked as 32-bit ARGB and copied into a managed array. That array is
 * installed into a new SKBitmap and stays pinned until Skia releases the pixels.
 */
using System;
using BriveVik.Drawing.Imaging;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class ImageExtensions
    {
        internal static SKBitmap ToSkiaBitmap(this IImage image)
        {
            // Null input gives null, which ToBitmapShaderBrush treats as no texture.
            if (image == null)
            {
                return null;
            }

            if (image is SKBitmap skBitmap)
            {
                return skBitmap;
            }

            if (image is IMetafile mf)
            {
                return mf.ToSkiaBitmap();
            }

            // Any image that is neither a Skia bitmap, a metafile nor a library bitmap throws.
            if (!(image is IBitmap bmp))
            {
                throw new NotImplementedException();
            }

            bmp = bmp.Enforce3ByteTo4Byte();
            var rect = new Rectangle(Point.Empty, bmp.Size);
            var bitmapData = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            try
            {
                var (colorType, alphaType) = bitmapData.PixelFormat.ToSkia();
                var info = new SKImageInfo(bmp.Width, bmp.Height, colorType, alphaType);
                // The buffer size is stride times height, so 10 by 4 pixels at stride 40 gives 160
                // bytes.
                var data = new byte[bitmapData.Stride * bitmapData.Height];
                System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, data, 0, data.Length);
                // Pinning keeps the array's address fixed for Skia. The release delegate frees the
                // pin when the bitmap gives up its pixels, so the copy lives exactly as long as
                // the bitmap.
                var pinnedData = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);

                var result = new SKBitmap();
                SKBitmapReleaseDelegate rd = (adr, ctx) =>
                {
                    pinnedData.Free();
                };

                result.InstallPixels(
                    info,
                    pinnedData.AddrOfPinnedObject(),
                     bitmapData.Stride, rd);
                return result;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The source can be unlocked at once because Skia reads only the copy.
                bmp.UnlockBits(bitmapData);
            }
        }

        internal static SKBitmap ToSkiaBitmap(this IMetafile mf)
        {
            throw new NotImplementedException();
        }
    }
}
