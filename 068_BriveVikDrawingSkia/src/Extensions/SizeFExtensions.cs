/*
 * Converts a Skia SKSize into the library's SizeF by copying width and height.
 */
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class SizeFExtensions
    {
        internal static SizeF FromSkia(this SKSize size)
        {
            return new SizeF(size.Width, size.Height);
        }
    }
}
