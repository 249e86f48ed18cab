using System.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA
{
    /// <summary>
    /// Normalises rectangles to this library's form: a height of zero or less and a width of zero
    /// or more, with Y on the top edge.
    /// </summary>
    internal static class MelraniaRect
    {
        /// <summary>
        /// Verlangt, dass höhe <= 0 und breite >= 0 ist. Ist dann einfach frt oder es entsteht ein Rechteck, das von links oben nach rechts unten geht.
        /// </summary>
        public static RectangleF ToMelraniaRect(RectangleF frt)
        {
            if (frt.Height <= 0 && frt.Width >= 0)
                return frt;
            if (frt.Height > 0)
            {
                // For example Y=10, Height=5 becomes Y=15, Height=-5, which covers the same area
                // with the origin on the other edge.
                frt.Y += frt.Height;
                frt.Height *= -1;
            }
            if (frt.Width < 0)
            {
                frt.X += frt.Width;
                frt.Width *= -1;
            }
            return frt;
        }
    }
}
