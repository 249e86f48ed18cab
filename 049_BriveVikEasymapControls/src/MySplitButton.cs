/*
 * A split button with its own Checked flag that draws a checked button background while checked
 * and neither hovered nor pressed. It subscribes to the global ToolStripManager.Renderer when
 * constructed and keeps that instance, so Dispose unsubscribes from the same renderer even if the
 * global one has changed since.
 */
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls
{
    public class MySplitButton : ToolStripSplitButton
    {
        public MySplitButton()
        {
            _SubscribedRenderer = ToolStripManager.Renderer;
            _SubscribedRenderer.RenderSplitButtonBackground += Renderer_RenderMenuItemBackground;
        }

        private void Renderer_RenderMenuItemBackground(object sender, ToolStripItemRenderEventArgs e)
        {
            // The renderer event fires for every split button it draws, so others are ignored.
            if (e.Item != this) { return; }
            if (Checked && !ButtonPressed && !ButtonSelected)
            {
                var renderer = sender as ToolStripRenderer;
                if (renderer == null) { return; }

                // A temporary checked ToolStripButton sized to ButtonBounds lets the renderer
                // paint its checked-button background behind this item.
                using (ToolStripButton button = new ToolStripButton())
                {
                    button.Image = e.Item.Image;
                    button.Checked = true;
                    button.AutoSize = false;
                    button.Size = ButtonBounds.Size;
                    ToolStripItemRenderEventArgs newEventArgs = new ToolStripItemRenderEventArgs(e.Graphics, button);
                    renderer.DrawButtonBackground(newEventArgs);
                    button.Image = null;
                }
            }
        }

        private readonly ToolStripRenderer _SubscribedRenderer;

        private bool _Checked;

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                _Checked = value;
                // Invalidates so that the checked background is drawn or removed.
                this.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _SubscribedRenderer.RenderSplitButtonBackground -= Renderer_RenderMenuItemBackground;
            }
            base.Dispose(disposing);
        }

    }
}
