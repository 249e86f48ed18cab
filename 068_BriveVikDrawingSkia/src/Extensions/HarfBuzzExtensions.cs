/*
 * Shapes text with HarfBuzz and builds one Skia path from the glyph outlines, each placed at its
 * shaped position starting from x, y.
 */
using BriveVik.Drawing.Skia.Internal;
using SkiaSharp;
using SkiaSharp.HarfBuzz;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class HarfBuzzExtensions
    {



        internal static SKPath GetTextPathShaped(this SKFont skFont,string text, float x, float y)
        {
            var shaper = new SKShaper(skFont.Typeface);

            var result = shaper.Shape(text, x, y, skFont);
            // The shaper is disposed right after shaping because only the result is read
            // afterwards.
            shaper.Dispose();

            var path = new SKPath();
            for (var i = 0; i < result.Codepoints.Length; i++)
            {
                // After shaping the codepoints are glyph indices, so they go straight to
                // GetGlyphPath. Each outline is copied into path and then disposed.
                var glyph = skFont.GetGlyphPath((ushort)result.Codepoints[i]);
                var point = result.Points[i];
                path.AddPath(glyph, point.X, point.Y);
                glyph.Dispose();
            }

            return path;
        }
    }
}
