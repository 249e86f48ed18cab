using System;
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public partial class HLSConvert
    {
        /// <summary>
        /// Colour from hue (degrees), lightness and saturation (0 to 1); always opaque.
        /// </summary>
        public static Color FromHLS(float hue, float lightness, float saturation)
        {
            return ColorExtensions.FromHLS(hue, lightness, saturation);
        }
    }

    public partial class CMYKConvert
    {
        /// <summary>
        /// RGB value 0x00RRGGBB of a CMYK colour; all four parts are on the scale 0 to 255.
        /// </summary>
        private static int ConvertCMYKToRGB(Byte c, Byte m, Byte y, Byte k)
        {
            double black = k / 255.0;
            int r = (int)Math.Round(255 * (1 - c / 255.0) * (1 - black));
            int g = (int)Math.Round(255 * (1 - m / 255.0) * (1 - black));
            int b = (int)Math.Round(255 * (1 - y / 255.0) * (1 - black));
            return (r << 16) | (g << 8) | b;
        }

        /// <summary>
        /// CMYK parts (0 to 255) of an RGB colour, with as much black as possible.
        /// </summary>
        private unsafe static void ConvertRGBToCMYK(Byte r, Byte g, Byte b, Byte* c, Byte* m, Byte* y, Byte* k)
        {
            double rr = r / 255.0, gg = g / 255.0, bb = b / 255.0;
            double black = 1 - Math.Max(rr, Math.Max(gg, bb));
            if (black >= 1)
            {
                *c = 0;
                *m = 0;
                *y = 0;
                *k = 255;
                return;
            }
            *c = (Byte)Math.Round(255 * (1 - rr - black) / (1 - black));
            *m = (Byte)Math.Round(255 * (1 - gg - black) / (1 - black));
            *y = (Byte)Math.Round(255 * (1 - bb - black) / (1 - black));
            *k = (Byte)Math.Round(255 * black);
        }
    }
}
