/*
 * Bundles what is needed to draw one string: its format, target rectangle, font and brush, an
 * optional effect and a surrounding box.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Text {
    public struct DrawStringInfo {
        public StringFormat StringFormat;
        public RectangleF TargetRectangle;
        public Font Font;
        public Brush TextBrush;
        public TextEffect TextEffect;
        public float EffectOffset;
        public Brush EffectBrush;
        public bool FitIntoRectangle;
        public Brush BoxBrush;
        public Pen BoxPen;
        public float BoxInflate;
    }
}
