/*
 * Zooms the host's ZoomTarget when the mouse wheel turns, keeping the zoom around the point under
 * the cursor. Attach subscribes to the host's MouseWheel event and Detach removes the
 * subscription. One instance serves at most one host at a time.
 */
using System;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class MouseWheelZoom : IDisposable
    {
        private WindowlessHostControl m_host;

        public MouseWheelZoom()
        {
            ZoomOutFactor = 0.75f;
            ZoomInFactor = 1.5f;
        }

        public WindowlessHostControl HostControl
        {
            get
            {
                return m_host;
            }
        }

        public void Attach(WindowlessHostControl host)
        {
            // A second Attach without a Detach in between throws, so the handler is never
            // subscribed twice.
            if (m_host != null)
                throw new InvalidOperationException("MouseWheelZoom is already attached");

            m_host = host;
            m_host.MouseWheel += m_host_MouseWheel;
        }

        /// <summary>
        /// Safe to call repeatedly, and Dispose relies on this.
        /// </summary>
        public void Detach()
        {
            if (m_host != null)
            {
                m_host.MouseWheel -= m_host_MouseWheel;
            }

            m_host = null;
        }

        virtual public void Dispose()
        {
            Detach();
        }

        /// <summary>
        /// Gets or sets the zoom value.
        /// When a mouse wheel rolls away from the user, the all points will be moved.
        /// </summary>
        public float ZoomOutFactor { get; set; }

        /// <summary>
        /// Gets or sets the zoom value.
        /// When a mouse wheel rolls toward the user, the all points will be moved.
        /// </summary>
        public float ZoomInFactor { get; set; }

        private void m_host_MouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(sender, e);
        }

        protected virtual void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (m_host == null)
                return;

            var zoomTarget = m_host.ZoomTarget;

            // Wheel turns with any button held down, or with no zoom target, are ignored.
            if (e.Button != MouseButtons.None || zoomTarget == null)
                return;

            try
            {
                PointF ptF = new PointF(e.X, e.Y);
                // The cursor position is mapped through the outer inverse transform and checked
                // against the sensitive area. Turns outside that area leave the view unchanged.
                PointF ptFScreen = zoomTarget.OuterInverseCompositeTransform.TransformPoint(ptF);
                var sloc = zoomTarget.SensitveLocation;

                if (!sloc.Contains(ptFScreen))
                {
                    return;
                }

                ptF = zoomTarget.InverseCompositeTransform.TransformPoint(ptF);

                // A positive Delta zooms by ZoomOutFactor (default 0.75). Zero or negative zooms
                // by ZoomInFactor (default 1.5).
                if (e.Delta > 0)
                {
                    zoomTarget.Zoom(ZoomOutFactor, ptF);

                    Services.Telemetry.LogAction("Wheel.ZoomOut");
                }
                else
                {
                    zoomTarget.Zoom(ZoomInFactor, ptF);

                    Services.Telemetry.LogAction("Wheel.ZoomIn");
                }

                // After the zoom, the content point under the cursor is recomputed and the pivot
                // moves by its offset. For example, pivot (100,100) and point (110,105) give an
                // offset of (10,5) and a new pivot of (90,95).
                ptF = zoomTarget.InverseCompositeTransform.TransformPoint(new PointF(e.X, e.Y));

                var r = zoomTarget.Viewport.CloneTyped();
                PointF ptDiff = new PointF(ptF.X - r.Pivot.X, ptF.Y - r.Pivot.Y);

                r.Pivot = new PointF(r.Pivot.X - ptDiff.X, r.Pivot.Y - ptDiff.Y);
                zoomTarget.Viewport = r;

                m_host.Redraw();
            }
            catch (BadViewportException)
            {
                // An invalid viewport from zooming or repositioning produces a warning beep
                // instead of an exception.
                WinApi.Win32.MessageBeep(0x30);
            }
        }
    }
}
