using System.ComponentModel;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Editor of colours, independent of the UI toolkit: the back end (ColorEditorWinforms) shows
    /// the colour dialog; this class paints the preview swatch.
    /// </summary>
    [PreferredDisplaySize(32, 16)]
    public class ColorEditor : LTTypeEditor
    {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Fills the bounds with the colour; a colour that is not fully opaque is drawn over a
        /// white field with a black circle so its transparency shows.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            if (!(e.Value is Color))
                return;
            Color c = (Color)e.Value;
            Rectangle rect = e.Bounds;
            if (c.A < 255)
            {
                e.Graphics.FillRectangle(Brushes.White, rect);
                int d = System.Math.Min(rect.Width, rect.Height) / 2;
                e.Graphics.FillEllipse(Brushes.Black, new Rectangle(rect.X + (rect.Width - d) / 2, rect.Y + (rect.Height - d) / 2, d, d));
            }
            using (var b = new SolidBrush(c))
            {
                e.Graphics.FillRectangle(b, rect);
            }
        }
    }
}
