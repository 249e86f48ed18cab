/*
 * Rotates the host's zoom target by dragging around the viewport pivot. The press records the
 * start point and the pivot in device coordinates. Each drag redraws a circle at the pivot and the
 * viewport outline rotated by CurrentAngle. The release applies the opposite angle to the zoom
 * target and ends the mode. Every event requires Host.ZoomTarget to be non-null.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class RotateMode : BaseMouseMode
    {
        protected Drawing.PointF m_ptStart;
        protected Drawing.PointF m_ptCurrent;
        protected Drawing.PointF m_ptPivot;
        protected double m_dAngle;

        public RotateMode(WindowlessHostControl c) : base(c)
        {
        }

        /// <summary>
        /// Gives the signed angle in degrees from the start ray to the current ray around the
        /// pivot, wrapped into [-180, 180]. For example, a start at 170° and a current point at
        /// -170° give a difference of -340°, which wraps to 20°.
        /// </summary>
        protected float CurrentAngle
        {
            get
            {
                double a = Math.Atan2(m_ptStart.Y - m_ptPivot.Y, m_ptStart.X - m_ptPivot.X);
                double d = Math.Atan2(m_ptCurrent.Y - m_ptPivot.Y, m_ptCurrent.X - m_ptPivot.X);

                double diff = d - a;

                if (diff > Math.PI)
                    diff -= 2 * Math.PI;
                else if (diff < -Math.PI)
                    diff += 2 * Math.PI;

                diff *= 180f / Math.PI;
                return (float)diff;
            }
        }

        /// <summary>
        /// Maps the viewport into device coordinates, rotates it by CurrentAngle and returns its
        /// corners for the outline.
        /// </summary>
        private PointF[] Ecken
        {
            get
            {
                var rx = Host.ZoomTarget.Viewport;

                var m = Host.ZoomTarget.Transform;

                var rxt = rx.Transform(m);

                rx = rx.Transform(Host.ZoomTarget.CompositeTransform);
                var rxr = rx.Rotate(CurrentAngle);
                var pa = rxr.Corners;

                return pa;
            }
        }

        protected override IGraphicsPath GetCurrentAuxiliaries(IDrawingFactory drawingFactory)
        {
            var path = drawingFactory.CreateGraphicsPath(FillMode.Alternate);

            path.AddEllipse((int)m_ptPivot.X - 10, (int)m_ptPivot.Y - 10, 20, 20);
            path.AddPolygon(Ecken);

            return path;
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            m_ptStart = e.Point;
            m_ptCurrent = m_ptStart;

            var pivot = Host.ZoomTarget.Viewport.Pivot;

            // The pivot is mapped into device coordinates so that it can be compared with mouse
            // positions.
            m_ptPivot = pivot.TransformPoint(Host.ZoomTarget.CompositeTransform);

            StartDisplayAuxiliaries();
            UpdateView();
            e.Handled = true;
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
            // m_ptCurrent must change between the two UpdateView calls, because each call uses the
            // point as it is at that moment.
            UpdateView(); // display w/o operation
            m_ptCurrent = e.Point;
            UpdateView(); // display w/ operation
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
            UpdateView(); // clear current view
            StopDisplayAuxiliaries();
            // The rotation is applied with the angle negated, and only after the auxiliaries have
            // stopped.
            Host.ZoomTarget.Rotate(-CurrentAngle);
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
                return Cursors.Cross;
            }
        }

        public override void Dispose()
        {
        }
    }
}
