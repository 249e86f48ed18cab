using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI.Controls
{
    /// <summary>
    /// Draws the link between two controls of a geocoder page: a line from <see cref="ConnectLeft"/>
    /// to <see cref="ConnectRight"/>, and from its middle a line to <see cref="LabelWith"/> (the
    /// control that shows the result of the link). Controls that are not set, not visible or not on
    /// a form are left out. The lines follow the controls when they move or change size.
    /// </summary>
    public class BindingDisplay : Control
    {
        private Control m_ConnectLeft;
        private Control m_ConnectRight;
        private Control m_LabelWith;

        public BindingDisplay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        [DefaultValue(null)]
        public Control ConnectLeft
        {
            get { return m_ConnectLeft; }
            set { SetWatched(ref m_ConnectLeft, value); }
        }

        [DefaultValue(null)]
        public Control ConnectRight
        {
            get { return m_ConnectRight; }
            set { SetWatched(ref m_ConnectRight, value); }
        }

        [DefaultValue(null)]
        public Control LabelWith
        {
            get { return m_LabelWith; }
            set { SetWatched(ref m_LabelWith, value); }
        }

        private void SetWatched(ref Control field, Control value)
        {
            if (field == value) return;
            if (field != null)
            {
                field.LocationChanged -= Watched_Changed;
                field.SizeChanged -= Watched_Changed;
                field.VisibleChanged -= Watched_Changed;
            }
            field = value;
            if (field != null)
            {
                field.LocationChanged += Watched_Changed;
                field.SizeChanged += Watched_Changed;
                field.VisibleChanged += Watched_Changed;
            }
            Invalidate();
        }

        private void Watched_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Anchor point of a control in this control's coordinates: the middle of the side that
        /// faces the other end, or null when the control cannot be shown.
        /// </summary>
        private Point? GetAnchor(Control c, ContentAlignment side)
        {
            if (c == null || !c.Visible || c.Parent == null || !c.IsHandleCreated || !IsHandleCreated) return null;
            Rectangle rt = RectangleToClient(c.Parent.RectangleToScreen(c.Bounds));
            switch (side)
            {
                case ContentAlignment.MiddleLeft: return new Point(rt.Left, rt.Top + rt.Height / 2);
                case ContentAlignment.MiddleRight: return new Point(rt.Right, rt.Top + rt.Height / 2);
                default: return new Point(rt.Left + rt.Width / 2, rt.Top);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Point? left = GetAnchor(m_ConnectLeft, ContentAlignment.MiddleRight);
            Point? right = GetAnchor(m_ConnectRight, ContentAlignment.MiddleLeft);
            if (!left.HasValue || !right.HasValue) return;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(SystemColors.ControlDark, 1.5f))
            {
                int midX = (left.Value.X + right.Value.X) / 2;
                e.Graphics.DrawLine(pen, left.Value, new Point(midX, left.Value.Y));
                e.Graphics.DrawLine(pen, new Point(midX, left.Value.Y), new Point(midX, right.Value.Y));
                e.Graphics.DrawLine(pen, new Point(midX, right.Value.Y), right.Value);

                Point? label = GetAnchor(m_LabelWith, ContentAlignment.TopCenter);
                if (label.HasValue)
                {
                    int midY = (left.Value.Y + right.Value.Y) / 2;
                    e.Graphics.DrawLine(pen, new Point(midX, midY), new Point(midX, label.Value.Y));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ConnectLeft = null;
                ConnectRight = null;
                LabelWith = null;
            }
            base.Dispose(disposing);
        }
    }
}
