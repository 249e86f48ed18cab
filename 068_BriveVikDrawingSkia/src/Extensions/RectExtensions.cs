/*
 * Converts rectangles between the library's types and Skia's edge-based integer rectangle,
 * rounding float edges. It can also grow a rectangle by an integer factor while its top-left
 * corner stays fixed.
 */
using System;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class RectExtensions
    {
        internal static SKRectI ToSkia(this Rectangle rect)
        {
            return new SKRectI(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        internal static int RoundToInt(this float value)
        {
            // Math.Round by default rounds midpoints to even, so 2.5 gives 2 and 3.5 gives 4.
            return (int) Math.Round(value);
        }

        internal static SKRectI ToSkiaI(this RectangleF rect)
        {
            // Each edge is rounded on its own, so the width can change: Left 0.5 and Right 1.5
            // round to 0 and 2, giving a width of 2 instead of 1.
            return new SKRectI(RoundToInt(rect.Left), RoundToInt(rect.Top), RoundToInt(rect.Right), RoundToInt(rect.Bottom));
        }

        internal static Rectangle FromSkia(this SKRectI rect)
        {
            return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        internal static SKRectI ScaleWithFixedTopLeft(this SKRectI rect, int scale)
        {
            // Only the right and bottom edges move: a 10x5 rectangle at (2,3) scaled by 3 gets
            // edges (2,3)-(32,18).
            return new SKRectI(rect.Left, rect.Top, rect.Left + rect.Width * scale, rect.Top + rect.Height * scale);
        }
    }
}
