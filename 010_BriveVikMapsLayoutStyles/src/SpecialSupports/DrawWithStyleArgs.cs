using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.SpecialSupports {
    /// <summary>
    /// Arguments of <see cref="IDrawTextWithOwnStyle.DrawWithStyle"/>: the text, where it goes and
    /// how it is laid out. With <see cref="NoDraw"/> set the text is only measured.
    /// </summary>
    public class DrawWithStyleArgs {
        public DrawWithStyleArgs(IGraphics graphics, IStylingContext stylingContext, string text, PointF location, bool noDraw, StringFormat stringFormat) {
            this.Graphics = graphics;
            this.StylingContext = stylingContext;
            this.Text = text;
            this.Location = location;
            this.NoDraw = noDraw;
            this.StringFormat = stringFormat;
        }

        public IGraphics Graphics { get; private set; }

        public IStylingContext StylingContext { get; private set; }

        public string Text { get; private set; }

        public PointF Location { get; private set; }

        /// <summary>
        /// True: only measure, return the area the text would take up.
        /// </summary>
        public bool NoDraw { get; private set; }

        public StringFormat StringFormat { get; private set; }
    }
}
