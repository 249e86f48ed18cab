/*
 * Selects what lies at the point where the left button is pressed and adds anything whose area
 * falls inside a 1x1 rectangle there. The press arms the mode, and the release finishes it. Key
 * and most mouse events are marked handled.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class SelectMultiMode : BaseMouseMode, IDisposable
    {
        protected Rectangle m_selection;
        protected bool m_bActive = false;

        public SelectMultiMode(WindowlessHostControl c) : base(c)
        {
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            // Ceiling rounds up, so a press at (10.2, 5.7) becomes (11, 6).
            Point pt = e.Point.Ceiling();

            if (e.Button != MouseButtons.Left)
            {
                e.Handled = true;
                return;
            }

            m_selection = new Rectangle(pt, new Size(0, 0));
            m_bActive = true;
            e.Handled = true;
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            // Dragging changes nothing, so the selection always comes from the point where the
            // button was pressed.
            Point pt = e.Point.Ceiling();

            if (e.Button != MouseButtons.Left)
            {
                e.Handled = true;
                return;
            }

            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            e.Handled = true;
        }

        protected override void OnMouseHover(MouseEventArgsF e)
        {
        }

        protected override void OnMouseUp(MouseEventArgsF e)
        {
            Point pt = e.Point.Ceiling();

            // A non-left release returns before the armed flag is cleared.
            if (e.Button != MouseButtons.Left)
            {
                e.Handled = true;
                return;
            }

            if (!m_bActive)
            {
                e.Handled = true;
                return;
            }

            m_bActive = false;
            // Whatever the drag distance, the rectangle becomes 1x1 at the press point before it
            // is normalized, for example (11,6,1,1).
            m_selection.Size = new Size(1, 1);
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

        /// <summary>
        /// Specifies the cursor that is used when this mode is active.
        /// </summary>
        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return Cursors.Default;
            }
        }


        private WindowlessComponent.GetInPolygonHandler
        m_getInPolygonHandler =
        new WindowlessComponent.GetInPolygonHandler(WindowlessComponent.CurrentPolygonHandler);

        public WindowlessComponent.GetInPolygonHandler
               GetInPolygonHandler
        {
            get
            {
                return m_getInPolygonHandler;
            }

            set
            {
                m_getInPolygonHandler = value;
            }
        }

        /// <summary>
        /// If the rectangle is empty or the host is not selectable, the method returns without
        /// selecting and without raising Finished.
        /// </summary>
        protected void Finish(Drawing.Rectangle rect)
        {
            var rtf = new RectangleF(rect);

            if (rtf.IsEmpty || !Host.Selectable)
                return;

            // SelectAt first applies the current selection mode at the point. The rectangle pass
            // then always appends, so its hits add to that selection rather than replacing it.
            SelectionHelper.SelectionHelper.SelectAt(Host, rtf.Location, SelectionHelper.SelectionHelper.GetSelectionMode(), this.ProgressReporterEx);
            SelectionHelper.SelectionHelper.SelectInPolygon(Host, rtf, m_getInPolygonHandler, SelectionHelper.SelectionHelper.SelectionModes.AppendSelection, this.ProgressReporterEx);
            FireFinished();
        }

        public override void Dispose()
        {
        }
    }
}
