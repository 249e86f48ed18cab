/*
 * Draws a thin border in the system ControlDark colour, inset one pixel on every side of each
 * toolstrip button, and then lets the base renderer finish the button background.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Classify
{
    class EditCtrlToolstripRenderer : ToolStripRenderer
    {
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripItem item = e.Item;
            int Margin = 1;
            // The rectangle is in item-local coordinates. For a 24×22 button it starts at (1,1)
            // and is 22×20, so the border stays inside the item bounds.
            Rectangle _rect = new Rectangle(Margin, Margin, e.Item.Width - Margin * 2, e.Item.Height - Margin * 2);
            using (Pen _pen = new Pen(SystemColors.ControlDark, 1))
                e.Graphics.DrawRectangle(_pen, _rect);
            base.OnRenderButtonBackground(e);
        }


    }
}
