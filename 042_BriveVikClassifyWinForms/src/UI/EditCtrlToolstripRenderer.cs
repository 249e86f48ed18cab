/*
 * Draws a one-pixel ControlDark border inside each button whose background this toolstrip renderer
 * is asked to paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI
{
    internal class EditCtrlToolstripRenderer : ToolStripRenderer
    {
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            int borderWidth = 1;

            // A 24x22 item yields a 22x20 rectangle at (1,1), and DrawRectangle spans width plus
            // one, so the outline ends on pixel 23, inside the item.
            Rectangle rect = new Rectangle(borderWidth, borderWidth,
                e.Item.Width - (2 * borderWidth), e.Item.Height - (2 * borderWidth));

            using (Pen buttonBorderPen = new Pen(SystemColors.ControlDark, 1.0f))
                e.Graphics.DrawRectangle(buttonBorderPen, rect);

            // The base call raises any RenderButtonBackground handlers after the border is drawn.
            base.OnRenderButtonBackground(e);
        }
    }
}
