using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Internal
{
    /// <summary>
    /// Measures text with GDI+ so the sizes agree with the rendering engine.
    /// </summary>
    class SkiaInterop
    {
        /// <summary>
        /// Measures the string. This is the only way to get exact skia conform string measure
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="format">The format.</param>
        /// <param name="usePathBoundsInsteadMeasureString"></param>
        /// <returns></returns>
        public static SizeF MeasureString(string text, Font font, StringFormat format, bool usePathBoundsInsteadMeasureString)
        {
            // A small scratch bitmap exists only to provide a Graphics for measuring. Its size has
            // no effect on the result.
            using var bmp = new System.Drawing.Bitmap(100, 100);
            using var g = System.Drawing.Graphics.FromImage(bmp);
            // The font is converted with the true flag to the GDI font that MeasureString needs.
            var nfont = font.ToGDI(true);

            if(!usePathBoundsInsteadMeasureString)
            {
                var sz = g.MeasureString(text, nfont, System.Drawing.PointF.Empty, format.ToGDI());
                 return new SizeF(sz.Width, sz.Height);
            }
            else
            {
                // Path bounds give the tight outline of the glyphs. MeasureString adds padding
                // around the text.
                var sminmasg = new WFGraphicsPath(new System.Drawing.Drawing2D.GraphicsPath());
                // Uses style 0 and the generic default format, so the caller's format and font
                // style are ignored in this branch. The family is the converted font's GDI+ family.
                sminmasg.AddString(text, new FontFamily(font.Name, nfont.FontFamily), 0, font.Size, new Point(0, 0),
                    StringFormat.GenericDefault);
                var sz = ((IGraphicsPath)sminmasg).GetBounds().Size;
                return new SizeF(sz.Width, sz.Height);
            }
        }

    }
}
