/*
 * Carries one text draw request. Graphics, text and location are fixed at construction; the
 * Override properties and the styling context are optional and stay null unless a caller sets
 * them.
 */
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
    public class TextualStyleDrawArgs
    {
        public TextualStyleDrawArgs(IGraphics graphics, string text, PointF location)
        {
            this.Graphics = graphics;
            this.Text = text;
            this.Location = location;
        }
        public IGraphics Graphics { get; private set; }
        public string Text { get; private set; }
        public PointF Location { get; private set; }

        public BriveVik.Drawing.Font OverrideFont { get; set; }

        public BriveVik.Drawing.Brush OverrideBrush { get; set; }

        /// <summary>
        /// Nullable, so null can stand for no override, distinct from every StringAlignment value.
        /// </summary>
        public StringAlignment? OverrideHorizontalAlignment { get; set; }

        public StringAlignment? OverrideVerticalAlignment { get; set; }

        public bool OffsetRectByAlignment { get; set; }

        public IStylingContext StylingContext { get; set; }
    }
}
