/*
 * Property-grid preview for AnchorStyles values. It draws a horizontal line through the vertical
 * centre of the cell and fills a thin strip that GetLabel places from the anchor. Anti-aliasing is
 * switched on only while drawing.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.TypeEditors;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Verticaler Editor für AnchorStyles.
    /// </summary>
    public class AnchorStylesVerticalOnlyEditor : AnchorStylesEditor
    {
        /// <summary>
        /// Asks the editor to paint a value. 
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            AnchorStyles v;

            // Any value that is not an AnchorStyles, null included, paints nothing.
            switch (e.Value)
            {
                case AnchorStyles a:
                    {
                        v = a;
                        break;
                    }
                default:
                    return;
            }

            DrawLineWithLabel(e.Graphics, e.Bounds, v, e.Context.Font().FontFamily.Name, "Abc", e.Context.ForeColor());
        }

        private static void DrawLineWithLabel(IGraphics g, RectangleF drawingBounds, AnchorStyles anchor, string fontFamily, string text, Color c)
        {
            if (g == null)
            {
                throw new System.ArgumentNullException("g");
            }

            var border = 2;
            var widthTwoBorders = border * 2;
            var lineHeight = 2;
            var pCenter = drawingBounds.GetCenter();
            var oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            try
            {
                using (var pen = new Pen(c))
                {
                    // The third argument is an end x-coordinate, computed from Left and Width.
                    g.DrawLine(pen, drawingBounds.Left + border, pCenter.Y, drawingBounds.Left + drawingBounds.Width - 2 * border, pCenter.Y);

                    // Example: bounds with Left 0, Top 0, Width 40 and Height 20 give centre y 10
                    // and a line from x 2 to x 36. The strip handed to GetLabel starts at x 4, y
                    // 9, and is 36 wide and 2 high.
                    var rectLabel = GetLabel(new RectangleF(drawingBounds.Left + widthTwoBorders, pCenter.Y - lineHeight / 2f, drawingBounds.Width - widthTwoBorders, lineHeight), anchor, new SizeF(pen.Width, pen.Width));

                    using (var brush = new SolidBrush(c))
                    {
                        g.FillRectangle(brush, rectLabel);
                    }
                }
            }
            finally
            {
                // Restored in finally, so the caller's smoothing mode survives a failed draw.
                g.SmoothingMode = oldSmoothingMode;
            }
        }
    }
}
