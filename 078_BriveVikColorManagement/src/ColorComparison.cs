/*
 * Scores how alike two colors are as the product of hue, saturation and brightness factors, where
 * each factor shrinks as that component differs more.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public class ColorComparison
    {
        public static float GetColorSimilarity(Color c1, Color c2)
        {
            //Hue calculation
            float hd = (float)Math.Abs(c1.GetHue() - c2.GetHue());
            // Hue wraps around the circle, so 350 against 10 gives a raw difference of 340, which
            // becomes 20.
            if (hd > 180)
            {
                hd = 360 - hd;
            }
            double rd = 1 - hd / 30d;
            float h;
            // Hue differences of 30 or more drive rd to zero or below, and it is clamped to zero
            // here; with a difference of 20, h is 1 - 20/30, about 0.33.
            if (0 > rd)
            {
                h = 0;
            }
            else
            {
                h = (float)rd;
            }

            //Saturation calculation
            float s = 1 - (float)Math.Abs(c1.GetSaturation() - c2.GetSaturation());

            //Brightness calculation
            return (float)((1 - (float)Math.Abs(c1.GetBrightness() - c2.GetBrightness())) * ((double)h * s));
        }
    }
}
