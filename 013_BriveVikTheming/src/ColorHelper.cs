/*
 * Derives a disabled-state colour: the enabled colour is mixed toward its contrasting colour, the
 * mix is turned to greyscale, and the result is converted back to a GDI colour.
 */
using System.Drawing;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Color = System.Drawing.Color;

namespace BriveVik.Theming
{
    public static class ColorHelper
    {
        public static Color GetDisabledColor(Color cEnabledColor, Color cEnabledContratingColor)
        {
            var lEnabledColor = cEnabledColor.FromGDI();
            var lenabledContrastingColor = cEnabledContratingColor.FromGDI();

            var lColor = lEnabledColor.Mix(lenabledContrastingColor, 45);
            var lDisabledColor = lColor.ToGreyscale();
            return lDisabledColor.ToGDI();
        }
    }
}
