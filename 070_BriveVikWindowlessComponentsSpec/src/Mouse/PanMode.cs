/*
 * Pans the host's zoom target by dragging with the left button. The press records the start point,
 * each drag repaints the host shifted by the distance moved, and the release converts that
 * distance into content coordinates and moves the viewport. The release ends the mode. All other
 * mouse and key events are marked handled and otherwise ignored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics.Metric;
using DD2D = BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    /// <summary>
    /// Implements a mode that allows moving the map.
    /// </summary>
    public class PanMode : BaseMouseMode, IDisposable
    {
        private Drawing.Point m_ptStart;
        protected bool m_MouseCaptured = false;

        /// <summary>
        /// Constructs a new instance of the PanMode class.
        /// </summary>
        /// <param name="control">the hosting control</param>
        public PanMode(WindowlessHostControl control) : base(control)
        {
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            var pt = e.Point.Ceiling();

            // A non-left button, or an event that is already handled, is consumed without starting
            // a pan.
            if (e.Button != MouseButtons.Left || e.Handled)
            {
                e.Handled = true;
                return;
            }

            m_MouseCaptured = true;
            m_ptStart = pt;

            // disable selection
            Host.DrawSelection = false;
            e.Handled = true;
        }


        public static void PaintPartialPan(WindowlessHostControl whc, float dx, float dy, WindowlessZoomableContainer zoomTarget = null)
        {
            // Offsets are truncated to whole pixels and negated before the shifted image is drawn.
            InteractivePanModeDisplayHelper.DrawTranslated(whc, -(int)dx, -(int)dy, 0, 0);
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            var pt = e.Point.Ceiling();

            if (!m_MouseCaptured)
            {
                e.Handled = true;
                return;
            }

            PaintPartialPan(Host, pt.X - m_ptStart.X, pt.Y - m_ptStart.Y);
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
            var pt = e.Point.Ceiling();

            // Without a prior left-button press there is nothing to apply. Any button release
            // after a capture completes the pan.
            if (!m_MouseCaptured)
            {
                e.Handled = true;
                return;
            }

            m_MouseCaptured = false;

            var zoomTarget = Host.ZoomTarget;
            // Both screen points are mapped through the inverted composite transform, so the
            // viewport shift is in content units whatever the current zoom or rotation.
            var matrix = zoomTarget.CompositeTransform.Inverted();
            var ptfStart = matrix.TransformPoint(new Drawing.PointF(m_ptStart));
            var ptfEnd = matrix.TransformPoint(new Drawing.PointF(pt));
            var vec = new DD2D.VectorF(ptfEnd, ptfStart);
            var r = zoomTarget.Viewport;

            r += vec;

            zoomTarget.ZoomParallelogram(r);
            Host.DrawSelection = true;
            Host.Redraw();

            // A single drag completes the mode.
            FireFinished();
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

        /// <summary>
        /// Specifies the cursor that is used when this mode is active.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return Cursors.Hand;
            }
        }

        public override void Dispose()
        {
        }
    }
}
