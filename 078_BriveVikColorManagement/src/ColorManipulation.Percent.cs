using System;
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public partial class ColorManipulation
    {
        /// <summary>
        /// Brightens a color by fPercent (0 to 100): 100 gives white. Hue, saturation and alpha
        /// are kept.
        /// </summary>
        public static Color Light(Color color, float fPercent)
        {
            return ColorExtensions.Light(color, fPercent);
        }

        /// <summary>
        /// Darkens a color by fPercent (0 to 100): 100 gives black. Hue, saturation and alpha are
        /// kept.
        /// </summary>
        public static Color Dark(Color color, float fPercent)
        {
            return ColorExtensions.Dark(color, fPercent);
        }

        /// <summary>
        /// Saturates a color by fPercent (0 to 100): 100 gives full saturation. Hue, lightness and
        /// alpha are kept.
        /// </summary>
        public static Color Saturate(Color color, float fPercent)
        {
            if ((fPercent < 0) || (fPercent > 100))
                throw new ArgumentException("fPercent");
            float s = color.GetSaturation();
            s = 1 - (1 - s) * (100 - fPercent) / 100;
            return Color.FromArgb(color.A, HLSConvert.FromHLS(color.GetHue(), color.GetBrightness(), s));
        }

        /// <summary>
        /// Unsaturates a color by fPercent (0 to 100): 100 gives grey. Hue, lightness and alpha
        /// are kept.
        /// </summary>
        public static Color Unsaturate(Color color, float fPercent)
        {
            if ((fPercent < 0) || (fPercent > 100))
                throw new ArgumentException("fPercent");
            float s = color.GetSaturation();
            s = s * (100 - fPercent) / 100;
            return Color.FromArgb(color.A, HLSConvert.FromHLS(color.GetHue(), color.GetBrightness(), s));
        }
    }
}
