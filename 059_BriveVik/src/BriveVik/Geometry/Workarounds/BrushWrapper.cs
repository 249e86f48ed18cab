using BriveVik.Drawing;

namespace BriveVik.Geometry.Workarounds
{
    /// <summary>
    /// Passt den Pinsel eines Stifts an das Zeichnen in Geräteeinheiten an (PolyDrawWithInsetPen).
    /// </summary>
    internal static class BrushWrapper
    {
        /// <summary>
        /// Liefert den Pinsel für das Zeichnen im Bereich bounds. Die Zeichenroutinen dieses Programms
        /// füllen mit dem Pinsel so, wie er ist; er wird unverändert geliefert.
        /// </summary>
        public static Brush wrap(IGraphics g, Brush brush, RectangleF bounds)
        {
            return brush;
        }
    }
}
