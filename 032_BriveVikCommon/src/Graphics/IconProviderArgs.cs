/*
 * Carries the target size, background color and drawing factory handed to icon providers; the
 * factory is fixed at construction, while size and color can be changed afterwards.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    public class IconProviderArgs : IHasDrawingFactory
    {
        public IconProviderArgs(Size size, Color backColor, IDrawingFactory fact)
        {
            Size = size;
            BackColor = backColor;
            DrawingFactory = fact;
        }

        public Size Size { get; set; }
        public Color BackColor { get; set; }
        public IDrawingFactory DrawingFactory { get; private set; }
    }
}
