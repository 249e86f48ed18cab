/*
 * Exposes the brush helpers of CommonBrush as extension methods on Brush; each method only
 * forwards its arguments to the static CommonBrush method of the same name and returns its result.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Die Brush-Funktionen von CommonBrush in der Form von Erweiterungsmethoden.
    /// </summary>
    public static class CommonBrushExtensions
    {
        public static Color GetRepresentativeColor(this Brush b)
        {
            return CommonBrush.GetRepresentativeColor(b);
        }

        public static Brush ReplaceColor(this Brush b, Color c, bool preserveAlpha)
        {
            return CommonBrush.ReplaceColor(b, c, preserveAlpha);
        }

        public static Brush ReplaceColor(this Brush b, Color c)
        {
            return CommonBrush.ReplaceColor(b, c);
        }
    }
}
