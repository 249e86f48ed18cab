using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Klasse, die ein Bild nutzt, um die Auflösung zu definieren.
    /// </summary>
    public class ImageBasedSmartImage : ISmartImage
    {
        /// <summary>
        /// The size reported and every bitmap produced come from this one image.
        /// </summary>
        private IImage m_img;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="img">Bild, welches als Basis dient.</param>
        public ImageBasedSmartImage(IImage img)
        {
            m_img = img;
        }

        /// <summary>
        /// Größe
        /// </summary>
        public Size Size { get { return m_img.Size; } }

        /// <summary>
        /// Bestimmt ein Bitmap-Image in einer gegebenen Größe.
        /// </summary>
        /// <param name="destinationSize">Ziel-Abmessungen.</param>
        /// <param name="ausschnitt">Quelle.</param>
        /// <param name="fact">Device-Factory.</param>
        /// <returns>Bild, oder null, wenn nicht verfügbar.</returns>
        public IBitmap GetBitmap(Size destinationSize, Rectangle ausschnitt, IDrawingFactory fact)
        {
            // The result always has the requested size; the source section is stretched or shrunk
            // to fill it completely. For example, a 100x50 section drawn into 200x100 is scaled by
            // 2.
            var res = fact.CreateBitmap(destinationSize.Width, destinationSize.Height);
            // Disposing the graphics ends drawing; the bitmap itself belongs to the caller.
            using (IGraphics g = fact.CreateGraphics(res))
            {
                g.DrawImage(m_img,
                    new Rectangle(0, 0, res.Width, res.Height),
                    ausschnitt,
                    GraphicsUnit.Pixel);
            }
            return res;
        }
        
    }
}
