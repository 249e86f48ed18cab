/*
 * Paints tool strips flat: no border is drawn, and both the strip background and each label's
 * content area are filled with the tool strip's back color. Instance is a shared renderer that can
 * be assigned to tool strips instead of creating new ones.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
    internal class FlatToolstripRenderer : ToolStripSystemRenderer
    {
        public static FlatToolstripRenderer Instance = new FlatToolstripRenderer();

        public FlatToolstripRenderer()
        {
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(e.ToolStrip.BackColor))
            {
                e.Graphics.FillRectangle(b, e.AffectedBounds);
            }
        }

        protected override void OnRenderLabelBackground(ToolStripItemRenderEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(e.ToolStrip.BackColor))
            {
                e.Graphics.FillRectangle(b, e.Item.ContentRectangle);
            }
        }
    }
}
