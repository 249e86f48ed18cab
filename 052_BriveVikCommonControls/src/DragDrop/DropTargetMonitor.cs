/*
 * Makes any control act as a drop target for DropTargetHelper by turning on AllowDrop and relaying
 * the control's four drag events to it, passing the event's screen point and current effect.
 * Attach and Detach are meant to be paired on the same control, and Detach puts back the saved
 * AllowDrop value.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DragDrop
{
    public class DropTargetMonitor
    {
        /// <summary>
        /// Holds the AllowDrop value from the most recent Attach, which Detach writes back.
        /// </summary>
        private bool bOldAllowDrop;

        public DropTargetMonitor()
        {
        }

        public bool IsEnabled()
        {
            // Always true, so Attach and Detach never return early.
            return true;
        }

        public void Attach(Control c)
        {
            if (!IsEnabled())
                return;
            bOldAllowDrop = c.AllowDrop;
            c.AllowDrop = true;
            c.DragEnter += c_DragEnter;
            c.DragLeave += c_DragLeave;
            c.DragOver += c_DragOver;
            c.DragDrop += c_DragDrop;
        }

        public void Detach(Control c)
        {
            if (!IsEnabled())
                return;
            c.DragEnter -= c_DragEnter;
            c.DragLeave -= c_DragLeave;
            c.DragOver -= c_DragOver;
            c.DragDrop -= c_DragDrop;
            c.AllowDrop = bOldAllowDrop;
        }

        private void c_DragDrop(object sender, DragEventArgs e)
        {
            System.Windows.Forms.DropTargetHelper.Drop(e.Data, new Drawing.Point(e.X, e.Y), e.Effect);
        }

        private void c_DragOver(object sender, DragEventArgs e)
        {
            System.Windows.Forms.DropTargetHelper.DragOver(new Drawing.Point(e.X, e.Y), e.Effect);
        }

        private void c_DragLeave(object sender, System.EventArgs e)
        {
            // DragLeave carries no position or data, so only the control is passed.
            System.Windows.Forms.DropTargetHelper.DragLeave(sender as Control);
        }

        private void c_DragEnter(object sender, DragEventArgs e)
        {
            System.Windows.Forms.DropTargetHelper.DragEnter(sender as Control, e.Data,
                new Drawing.Point(e.X, e.Y), e.Effect);
        }
    }
}
