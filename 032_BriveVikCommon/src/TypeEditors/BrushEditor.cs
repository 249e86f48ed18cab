using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Editor of brushes, independent of the UI toolkit: the back end (BrushEditorWinforms) shows
    /// the edit form; this class limits the brush types and paints the preview.
    /// </summary>
    [PreferredDisplaySize(32, 16)]
    public class BrushEditor : LTTypeEditor
    {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// The brush types the user may choose; all unless a subclass limits them.
        /// </summary>
        protected virtual BrushTypes GetAllowedBrushTypes()
        {
            return BrushTypes.AllBrushTypes;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Fills the bounds with the brush; a brush that is not fully opaque is drawn over a white
        /// field with a black circle so its transparency shows. Values that are no brush paint a
        /// question mark.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            IGraphics g = e.Graphics;
            Rectangle rect = e.Bounds;
            Brush brush = e.Value as Brush;
            if (brush == null)
            {
                using (var sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    using (var font = new Font(FontFamily.GenericSegoeUI, Math.Max(1f, rect.Height * 0.6f), GraphicsUnit.Pixel))
                    {
                        g.DrawString("?", font, Brushes.Black, (RectangleF)rect, sf);
                    }
                }
                return;
            }

            var solid = brush as SolidBrush;
            if (solid == null || solid.Color.A < 255)
            {
                g.FillRectangle(Brushes.White, rect);
                int d = Math.Min(rect.Width, rect.Height) / 2;
                g.FillEllipse(Brushes.Black, new Rectangle(rect.X + (rect.Width - d) / 2, rect.Y + (rect.Height - d) / 2, d, d));
            }

            using (var pp = new PrepareBrushInplaceScope(brush))
            {
                pp.PrepareForDrawing(g, (RectangleF)rect);
                g.FillRectangle(pp.Brush, rect);
            }
        }
    }
}
