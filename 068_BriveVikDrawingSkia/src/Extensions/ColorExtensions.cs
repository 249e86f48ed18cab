/*
 * Converts colours between the library and Skia, and offers two channel tests on Skia colours.
 */
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class ColorExtensions
    {
        internal static SKColor ToSkia(this Color color)
        {
            return new SKColor(color.R, color.G, color.B, color.A);
        }

        internal static Color FromSkia(this SKColor color)
        {
            return Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// Alpha is ignored; only the three colour channels must be equal.
        /// </summary>
        internal static bool IsGrey(this SKColor color)
        {
            return color.Blue == color.Red && color.Blue == color.Green;
        }
        internal static bool IsYellow(this SKColor color)
        {
            // Bright red and green with low blue pass, so (200, 180, 50) is yellow while (200,
            // 180, 120) is not.
            return color.Red >= 150 && color.Green >= 150 && color.Blue <= 100;
        }
    }
}
