using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Zeichnet ein Fragezeichen als Platzhalter, z.B. für unterschiedliche Werte einer Mehrfachauswahl.
    /// </summary>
    public static class IGraphicsQuestionMarkExtensions
    {
        /// <summary>
        /// Füllt ein fettes Fragezeichen mittig in das Rechteck <paramref name="bounds"/>.
        /// </summary>
        public static void FillCenteredQuestionMark(this IGraphics graphics, Brush brush, Rectangle bounds)
        {
            FillCenteredQuestionMark(graphics, brush, (RectangleF)bounds);
        }

        /// <summary>
        /// Füllt ein fettes Fragezeichen mittig in das Rechteck <paramref name="bounds"/>.
        /// </summary>
        public static void FillCenteredQuestionMark(this IGraphics graphics, Brush brush, RectangleF bounds)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (brush == null)
                throw new ArgumentNullException("brush");
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            // Die Schrift füllt etwa vier Fünftel der Höhe, so passt das Zeichen samt Zeilenabstand hinein.
            float emSize = Math.Max(1f, Math.Min(bounds.Height, bounds.Width * 1.6f) * 0.8f);
            using (Font font = new Font(FontFamily.GenericSegoeUI, emSize, FontStyle.Bold, GraphicsUnit.Pixel))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                graphics.DrawString("?", font, brush, bounds, format);
            }
        }
    }
}
