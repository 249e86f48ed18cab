/*
 * Converts line joins both ways; an unknown value throws ArgumentException in either direction.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    internal static class LineJoinExtensions
    {
        public static SKStrokeJoin ToSkia(this LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoin.Miter:
                // Skia has no clipped miter, so MiterClipped becomes a plain miter and comes back
                // from FromSkia as Miter; the round trip does not keep it.
                case LineJoin.MiterClipped:
                    return SKStrokeJoin.Miter;
                case LineJoin.Bevel:
                    return SKStrokeJoin.Bevel;
                case LineJoin.Round:
                    return SKStrokeJoin.Round;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Yields only the three joins Skia has, so the clipped variant is never produced.
        /// </summary>
        public static LineJoin FromSkia(this SKStrokeJoin strokeJoin)
        {
            switch (strokeJoin)
            {
                case SKStrokeJoin.Miter:
                    return LineJoin.Miter;
                case SKStrokeJoin.Bevel:
                    return LineJoin.Bevel;
                case SKStrokeJoin.Round:
                    return LineJoin.Round;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
