/*
 * Lets the user drag a rectangle with a chosen mouse button and zooms the host's zoom target into
 * it. Pressing anchors the rectangle and activates the mode, and dragging resizes it while it is
 * supplied as an auxiliary path. Releasing normalizes the rectangle and zooms. A rectangle under 2
 * pixels wide or high counts as a click and zooms in one step at its centre. Key, move, hover and
 * double-click events are all marked handled.
 */
using System;
using BriveVik.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.WinApi;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public sealed class ZoomMode : ActivatedMouseMode, IDisposable
    {
        private Rectangle m_selection;

        public MouseButtons MouseButton { get; set; } = MouseButtons.Left;

        private Cursor m_Cursor;

        public ZoomMode(WindowlessHostControl c) : base(c)
        { 
            // The custom cursor is read from resource bytes, and the stream is closed once the
            // Cursor is built.
            var ms = new System.IO.MemoryStream(Resources.ZOOM);
            m_Cursor = new Cursor(ms);
            ms.Close();
        }

        protected override IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            IGraphicsPath gp = drawingFactory.CreateGraphicsPath(FillMode.Winding);
            gp.AddRectangle(m_selection);
            return gp;
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            if (e.Button != MouseButton)
            {
                return;
            }

            Point pt = e.Point.Ceiling();
            // A zero-size rectangle anchored at the press point; this corner stays fixed while
            // dragging.
            m_selection = new Rectangle(pt, new Size(0, 0));
            ActivateMode();
            e.Handled = true;
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            if (e.Button != MouseButton)
            {
                return;
            }
            
            Point pt = e.Point.Ceiling();

            // Drags without an active selection are marked handled without changing the rectangle.
            if (!Active)
            {
                e.Handled = true;
                return;
            }

            // UpdateView runs once with the old rectangle and again with the new one, around the
            // size change.
            UpdateView(null);
            // Width and height may become negative when dragging up or left; OnMouseUp normalizes
            // them.
            m_selection.Width = pt.X - m_selection.X;
            m_selection.Height = pt.Y - m_selection.Y;
            UpdateView(null);
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnMouseHover(MouseEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseEventArgsF e)
        {
            if (e.Button != MouseButton)
            {
                return;
            }
            
            Point pt = e.Point.Ceiling();

            UpdateView(null);
            if (!Active)
            {
                e.Handled = true;
                return;
            }

            DeactivateMode();
            // A rectangle dragged from (50,50) to (10,20), stored with width -40 and height -30,
            // becomes one at (10,20) sized 40x30.
            m_selection = m_selection.GetNormalized();
            Finish(m_selection);
            e.Handled = true;
        }

        protected override void OnMouseDoubleClick(MouseEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnKeyPress(KeyPressEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnGestureNotify(GestureNotifyEventArgsF e)
        {
            e.GestureNotifyEventArgs.AllowedPanGestures = Common.Controls.Touch.PanGestures.All;
            e.Handled = true;
        }

        public override Cursor Cursor
        {
            get
            {
                return m_Cursor;
            }
        }

        private void Finish(Rectangle rt)
        {
            var target = Host.ZoomTarget;
            // Pixel coordinates are mapped into the target's own space by inverting its composite
            // transform.
            var invMat = target.CompositeTransform.Inverted();
            try
            {
                var pt = rt.GetCenter();
                pt = invMat.TransformPoint(pt);
                // Under 2 pixels in either direction counts as a click, which zooms in one step at
                // the centre.
                if (rt.Width < 2 || rt.Height < 2)
                {
                    Host.ZoomTarget.ZoomIn(pt);
                    Host.Refresh(true);
                    // The click path returns early, so FireFinished is raised here for a
                    // single-step zoom.
                    FireFinished();
                    return;
                }
                target.ZoomRect(new RectangleF(rt).TransformRect(invMat));
            }
            catch (BadViewportException)
            {
                // A rejected viewport only beeps; the view is still refreshed and FireFinished is
                // still raised.
                Win32.MessageBeep(0x00000030);
            }
            Host.Refresh(true);
            FireFinished();
        }

        public override void Dispose()
        {
            m_Cursor?.Dispose();
            m_Cursor = null;
        }
    }
}
