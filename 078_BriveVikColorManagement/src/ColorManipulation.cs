using System;
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public partial class ColorManipulation
    {
        /// <summary>
        /// Brightens a color by a default value of 10%.
        /// </summary>
        /// <param name="color">RGB color to brighten</param>
        /// <returns>A lighter color</returns>
        public static Color Light(Color color)
        {
            return Light(color, 10);
        }
        /// <summary>
        /// Darkens a color by a default value of 10%.
        /// </summary>
        /// <param name="color">RGB color to dim</param>
        /// <returns>A darker color</returns>
        public static Color Dark(Color color)
        {
            return Dark(color, 10);
        }

        /// <summary>
        /// Saturates a color by a default value of 10%.
        /// </summary>
        /// <param name="color">RGB color to saturate</param>
        /// <returns>A color more saturated</returns>
        public static Color Saturate(Color color)
        {
            return Saturate(color, 10);
        }

        /// <summary>
        /// Unsaturates a color by a default value of 10%.
        /// </summary>
        /// <param name="color">RGB color to unsaturate</param>
        /// <returns>A color less saturated</returns>
        public static Color Unsaturate(Color color)
        {
            return Unsaturate(color, 10);
        }

        /// <summary>
        /// Converts colors in greyscale.
        /// </summary>
        /// <param name="color">RGB color to convert in greyscale</param>
        /// <returns>A color converted in greyscale</returns>
        public static Color ToGreyscale(Color color)
        {
            Byte grey;

            int red = Convert.ToInt32(color.R);
            int blue = Convert.ToInt32(color.B);
            int green = Convert.ToInt32(color.G);

            int vTotal = red + blue + green;

            // Integer division truncates, so (10, 10, 11) gives 10; the sum is at most 765, so the
            // result always fits a byte.
            grey = Convert.ToByte(vTotal / 3);

            // Alpha is kept from the source color.
            return Color.FromArgb(Convert.ToInt32(color.A), Convert.ToInt32(grey), Convert.ToInt32(grey), Convert.ToInt32(grey));
        }

        /// <summary>
        /// Mix two colors using linear interpolation
        /// </summary>
        /// <param name="color1">First color</param>
        /// <param name="color2">Second color</param>
        /// <param name="fPercentColor1">Level of colors mixing.
        /// fPercentColor1 = 100% - result color is color1
        /// fPercentColor1 = 0% - result color is color2
        /// </param>
        /// <returns>Result color</returns>
        public static Color Mix(Color color1, Color color2, float fPercentColor1)
        {
            // fPercentColor1 is on a 0 to 100 scale; 25 becomes 0.25, so color1 weighs 25% and
            // color2 75%.
            float fFractionColor1 = fPercentColor1 / 100;   //convert to [0, 1]
            float fFractionColor2 = 1 - fFractionColor1;

            // Values outside 0 to 100 throw, and the check comes before any channel is computed.
            if (fFractionColor1 < 0 || fFractionColor1 > 1)
            {
                throw new ArgumentOutOfRangeException("fPercentColor1");
            }
            double c1R = (uint)color1.R * (double)fFractionColor1;
            double c2R = (uint)color2.R * (double)fFractionColor2;
            float r = (float)(c1R + c2R);

            double c1G = (uint)color1.G * (double)fFractionColor1;
            double c2G = (uint)color2.G * (double)fFractionColor2;
            float g = (float)(c1G + c2G);

            double c1B = (uint)color1.B * (double)fFractionColor1;
            double c2B = (uint)color2.B * (double)fFractionColor2;
            float b = (float)(c1B + c2B);

            double c1A = (uint)color1.A * (double)fFractionColor1;
            double c2A = (uint)color2.A * (double)fFractionColor2;
            float a = (float)(c1A + c2A);

            // Casting truncates toward zero, so mixing 255 and 0 at 50% gives 127.
            return Color.FromArgb((int)a, (int)r, (int)g, (int)b);
        }

        /// <summary>
        /// Return color with inverted lightness: L = 1-L.
        /// </summary>
        /// <param name="color">Source color</param>
        /// <returns>Inverted lightness color</returns>
        public static Color InvertLightness(Color color)
        {
            // A gamma of 1 leaves the inverted lightness unchanged.
            return InvertLightnessGammaCorr(color, 1);
        }

        /// <summary>
        /// Return color with inverted lightness: L = 1-L, then apply Power-law expression: L' = L^Gamma.
        /// </summary>
        /// <param name="color">Source color</param>
        /// <param name="fGamma">Additional exponentiation parameter</param>
        /// <returns>Inverted lightness color with gamma correction</returns>
        public static Color InvertLightnessGammaCorr(Color color, float fGamma)
        {
            //Change lightness
            float fBrightness = 1 - color.GetBrightness();
            // Gamma correction after inversion.
            fBrightness = GammaCorrection.Calc(fBrightness, fGamma);
            // Hue and saturation are kept; only lightness changes.
            Color newColor = HLSConvert.FromHLS(color.GetHue(), fBrightness, color.GetSaturation());

            // Alpha is taken from the source, since the rebuilt color does not carry it.
            return Color.FromArgb(color.A, newColor);
        }

        public static Color InvertLightnessPreserve(Color color, float fOldBr, float fNewBr)
        {
            float fb = color.GetBrightness();
            // Gamma that maps fOldBr to 0.5, so the old reference brightness becomes the midpoint
            // before inversion.
            float fOldg = GammaCorrection.CalcGamma(fOldBr, 0.5f);
            // Gamma that maps 0.5 to fNewBr, so the midpoint lands on the new reference brightness
            // after inversion.
            float fNewg = GammaCorrection.CalcGamma(0.5f, fNewBr);

            float fpow = GammaCorrection.Calc(fb, fOldg);
            // Inversion happens at the midpoint, then the curve moves it to the new scale; e.g.
            // with fOldBr 0.25 a brightness of 0.25 maps to 0.5, inverts to 0.5 and ends at
            // fNewBr.
            float finvpow = GammaCorrection.Calc(1 - fpow, fNewg);

            float fSaturation = color.GetSaturation();
            Color newColor = HLSConvert.FromHLS(color.GetHue(), finvpow, fSaturation);

            return Color.FromArgb(color.A, newColor);
        }

        /// <summary>
        /// Extremize a color perceptually by moving away from Lightness 50% center by percentage.
        /// </summary>
        /// <param name="c">RGB color to extremize</param>
        /// <param name="percentDecimal">The PERCENTAGE (as a float between -1 and 1) to extremize away from Lightness 50% center</param>
        /// <returns>A color either lighter or darker as conditions specify.</returns>
        public static Color Extremize(Color c, float percentDecimal)
        {
            float b = c.GetBrightness();

            Color extremized;

            // A negative amount reverses direction: colors move toward the 50% center instead of
            // away from it.
            if (percentDecimal < 0)
            {
                if (b > 0.5f) //if the brightness is greater than 50%
                {
                    // The amount is negated so Light and Dark always receive a non-negative value.
                    extremized = Light(c, -percentDecimal);
                }
                else
                {
                    extremized = Dark(c, -percentDecimal);
                }
            }
            else
            {
                if (b > 0.5f) //if the brightness is greater than 50%
                {
                    extremized = Dark(c, percentDecimal);
                }
                else
                {
                    extremized = Light(c, percentDecimal);
                }
            }

            return extremized;

        }

        /// <summary>
        /// Extremize a color by a default value of 20% percent by moving away from Lightness 50% center.
        /// </summary>
        /// <param name="c">RGB color to extremize</param>
        /// <returns>A color either lighter or darker as conditions specify.</returns>
        public static Color Extremize(Color c)
        {
            Color extremized;

            // Brightness exactly 0.5 counts as dark and is lightened.
            if (c.GetBrightness() > 0.5f) //if the brightness is greater than 50%
            {
                extremized = Dark(c, 20);
            }
            else
            {
                extremized = Light(c, 20);
            }

            return extremized;
        }
    }
}
