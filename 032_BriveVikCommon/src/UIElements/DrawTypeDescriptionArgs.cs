/*
 * DrawTypeDescriptionArgs bundles the graphics, font, brush, bounds, background colour and item
 * state that TypeDescription.Draw reads when it paints a description. SkipTypeDescriptor wraps
 * another descriptor: it lets the base fill a TypeDescription, then sets how many leading
 * categories the caption should hide.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.UIElements
{
    public class DrawTypeDescriptionArgs
    {
        public Brush Brush { get; set; } = Brushes.Black;

        public Color BackColor { get; set; } = Color.White;

        public IGraphics Graphics { get; set; }

        public Font Font { get; set; }

        public RectangleF Bounds { get; set; }

        public UIElementItemStates State { get; set; }

        /// <summary>
        /// Arguments for a square icon of the given edge length, on BackColor, drawn with the
        /// factory of Graphics.
        /// </summary>
        public BriveVik.Common.Graphics.IconProviderArgs GetIconProviderArgs(int size)
        {
            return GetIconProviderArgs(new Size(size, size));
        }

        public BriveVik.Common.Graphics.IconProviderArgs GetIconProviderArgs(Size size)
        {
            // Graphics may be null here, in which case the icon arguments carry no drawing
            // factory.
            return new BriveVik.Common.Graphics.IconProviderArgs(size, BackColor, Graphics?.DrawingFactory);
        }
    }

    public class SkipTypeDescriptor : UITypeDescriptor
    {
        public SkipTypeDescriptor(UITypeDescriptor baseDescriptor, int skipCategories)
        {
            BaseDescriptor = baseDescriptor;
            SkipCategories = skipCategories;
        }

        protected UITypeDescriptor BaseDescriptor { get; set; }

        protected int SkipCategories { get; set; }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            if (BaseDescriptor.GetTypeDescription(desc, obj, context, imageSize, noImage))
            {
                // The hint is reset first, so a description without categories always ends with a
                // hint of 0, whatever it held before.
                desc.SkipCategoriesHint = 0;
                if (desc.Categories.Count > 0)
                {
                    // For example, with SkipCategories 2 and categories A, B, C, FullCaption later
                    // reads "C • caption".
                    desc.SkipCategoriesHint = SkipCategories;
                }

                return true;
            }

            // Returns false when the base descriptor could not fill the description.
            return false;
        }
    }
}
