/*
 * Paints the label's text itself, inset by Padding and aligned from TextAlign, always in ForeColor
 * whatever the Enabled state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Buttons
{
    public class AlwaysEnabledLabel : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            // Rectangle is a struct, so this copy can shrink without touching ClientRectangle; a
            // 100x20 client with Padding 2 becomes (2,2) 96x16.
            Rectangle rectangle = ClientRectangle;
            rectangle.X += Padding.Left;
            rectangle.Y += Padding.Top;
            rectangle.Width -= Padding.Horizontal;
            rectangle.Height -= Padding.Vertical;

            TextFormatFlags flags = TextFormatFlags.Default;
            
            // Only the horizontal part of TextAlign is used, so vertical alignment stays at the
            // Default (top); left alignments keep Default.
            switch (TextAlign)
            {
            case System.Drawing.ContentAlignment.TopRight:
            case System.Drawing.ContentAlignment.MiddleRight:
            case System.Drawing.ContentAlignment.BottomRight:
                flags = TextFormatFlags.Right;
                break;
            case System.Drawing.ContentAlignment.TopCenter:
            case System.Drawing.ContentAlignment.MiddleCenter :
            case System.Drawing.ContentAlignment.BottomCenter:
                flags = TextFormatFlags.HorizontalCenter;
                break;
            }

            // OR-ed in so it adds to the chosen alignment.
            if (AutoEllipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }

            // base.OnPaint is never called, so this is the only text drawn.
            TextRenderer.DrawText(e.Graphics, Text, Font, rectangle, ForeColor, flags);
        }
    }
}
