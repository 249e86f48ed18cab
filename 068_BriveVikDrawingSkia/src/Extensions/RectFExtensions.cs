/*
 * Converts float rectangles between RectangleF and SKRect. ToSkia passes the four edges, and
 * FromSkia rebuilds position plus width and height.
 */
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class RectFExtensions
    {
        internal static SKRect ToSkia(this RectangleF rect)
        {
            return new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        internal static RectangleF FromSkia(this SKRect rect)
        {
            return new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }
}
