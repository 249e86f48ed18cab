/*
 * Gives a UserControl a built-in link to DropTargetHelper. Each drag override first runs the base
 * handler, so subscribers to DragEnter, DragOver, DragDrop and DragLeave see the event. It then
 * passes the data, a screen point and the current effect to the helper.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DragDrop
{
    public class DropTargetUserControl : UserControl
    {
        private IContainer components = null;

        public DropTargetUserControl()
        {
            InitializeComponent();
        }

        protected virtual bool EnableShellStyleDragDrop()
        {
            return true;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Runs first so event handlers can set drgevent.Effect before the helper reads it.
            base.OnDragEnter(drgevent);
            // Cursor.Position is in screen coordinates, like the X and Y of DragEventArgs used by
            // the other overrides.
            System.Windows.Forms.DropTargetHelper.DragEnter(this, drgevent.Data,
                Drawing.Winforms.Extensions.FromGDI(Cursor.Position), drgevent.Effect);
        }

        protected override void OnDragLeave(System.EventArgs e)
        {
            base.OnDragLeave(e);
            System.Windows.Forms.DropTargetHelper.DragLeave(this);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            System.Windows.Forms.DropTargetHelper.DragOver(new Drawing.Point(drgevent.X, drgevent.Y), drgevent.Effect);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            System.Windows.Forms.DropTargetHelper.Drop(drgevent.Data, new Drawing.Point(drgevent.X, drgevent.Y),
                drgevent.Effect);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only non-null after InitializeComponent has run.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
