/*
 * Paints a zoom control with a "-" button docked left, a "+" button docked right and, between
 * them, a track with a tick mark and a thumb. Value is clamped to Minimum..Maximum, and
 * ValueChanged is raised only when the clamped value actually changes. Pressing the left mouse
 * button on the thumb starts a drag that captures the mouse, sets Value on each move and ends on
 * release. Pressing anywhere else computes the value under the mouse, raises LargeZoom, and
 * applies that value unless a handler cancelled it. Button painting goes through virtual methods
 * that subclasses can override.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Zoom control as in status bars: a "-" button, a track with a thumb and a tick mark, and a
    /// "+" button. The buttons change the value by Increment; clicking the track beside the thumb
    /// is a large step, announced through LargeZoom first (a handler may cancel it and zoom by
    /// itself).
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class ZoomSlider : Control
    {
        /// <summary>
        /// Used as the thumb width, as the inset of the track from each button and as the grab
        /// tolerance around the thumb.
        /// </summary>
        private const int ThumbWidth = 6;

        private readonly FlatZoomButton m_btnMinus;
        private readonly FlatZoomButton m_btnPlus;
        private int m_minimum;
        private int m_maximum = 100;
        private int m_value;
        private int m_increment = 10;
        private int m_tickMarkValue = 50;
        private bool m_bDragging;

        public ZoomSlider()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);

            // Both buttons are 16 pixels wide and docked to opposite sides; the track is laid out
            // between their edges.
            m_btnMinus = new FlatZoomButton { Text = "-", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Left, Width = 16 };
            m_btnPlus = new FlatZoomButton { Text = "+", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Right, Width = 16 };
            // Each click steps by Increment and stops at the bound; the Value setter raises
            // ValueChanged.
            m_btnMinus.Click += (s, e) => Value = Math.Max(Minimum, Value - Increment);
            m_btnPlus.Click += (s, e) => Value = Math.Min(Maximum, Value + Increment);
            Controls.Add(m_btnMinus);
            Controls.Add(m_btnPlus);
            Size = new Size(120, 22);
        }

        [DefaultValue(0)]
        public int Minimum
        {
            get { return m_minimum; }
            set
            {
                // A Minimum above Maximum raises Maximum too, and Value is clamped again: with
                // range 0..100 and Value 20, setting Minimum to 50 moves Value to 50 and raises
                // ValueChanged.
                m_minimum = value;
                if (m_maximum < value) m_maximum = value;
                Value = m_value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                // A Maximum below Minimum lowers Minimum too, and Value is clamped again.
                m_maximum = value;
                if (m_minimum > value) m_minimum = value;
                Value = m_value;
                Invalidate();
            }
        }

        /// <summary>
        /// The position of the thumb; kept between Minimum and Maximum.
        /// </summary>
        [DefaultValue(0)]
        public int Value
        {
            get { return m_value; }
            set
            {
                // Clamped into range: with range 10..200, setting 250 stores 200.
                int v = Math.Max(m_minimum, Math.Min(m_maximum, value));
                // An unchanged value causes neither a repaint nor an event.
                if (v == m_value) return;
                m_value = v;
                Invalidate();
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Step of the "-" and "+" buttons.
        /// </summary>
        [DefaultValue(10)]
        public int Increment
        {
            get { return m_increment; }
            // Values below 1 become 1, so each button click moves Value unless it is already at a
            // bound.
            set { m_increment = Math.Max(1, value); }
        }

        /// <summary>
        /// Where the tick mark (usually 100 %) is drawn on the track.
        /// </summary>
        [DefaultValue(50)]
        public int TickMarkValue
        {
            get { return m_tickMarkValue; }
            // Not clamped; ValueToX maps it linearly, so a value outside the range lands beyond
            // the track ends.
            set { m_tickMarkValue = value; Invalidate(); }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised only by a press on the track beside the thumb, before Value changes.
        /// </summary>
        public event LargeZoomEventHandler LargeZoom;

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        protected virtual void OnLargeZoom(LargeZoomEventArgs e)
        {
            LargeZoom?.Invoke(this, e);
        }

        public void SetBackgroundColor(Color c)
        {
            BackColor = c;
        }

        public void SetForegroundColor(Color c)
        {
            ForeColor = c;
        }

        /// <summary>
        /// Forward to the virtual overrides so that a subclass can restyle both buttons.
        /// </summary>
        internal void PaintButtonBackground(Label btn, bool hovered, PaintEventArgs e)
        {
            OnPaintButtonBackground(btn, hovered, e);
        }

        internal void PaintButtonForeground(Label btn, bool hovered, PaintEventArgs e)
        {
            OnPaintButtonForeground(btn, hovered, e);
        }

        /// <summary>
        /// The hovered button is drawn on a lightened BackColor.
        /// </summary>
        protected virtual void OnPaintButtonBackground(Label btn, bool hovered, PaintEventArgs e)
        {
            using (var b = new SolidBrush(hovered ? ControlPaint.Light(BackColor) : BackColor))
            {
                e.Graphics.FillRectangle(b, btn.ClientRectangle);
            }
        }

        protected virtual void OnPaintButtonForeground(Label btn, bool hovered, PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, btn.Text, btn.Font, btn.ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private Rectangle TrackBounds
        {
            get
            {
                // The track is 1 pixel high at the vertical middle and inset by ThumbWidth from
                // each button: width 120 with 16-pixel buttons gives left 22, right 98 and width
                // 76. A width of at least 1 keeps XToValue from dividing by zero.
                int left = m_btnMinus.Right + ThumbWidth;
                int right = m_btnPlus.Left - ThumbWidth;
                return new Rectangle(left, ClientSize.Height / 2, Math.Max(1, right - left), 1);
            }
        }

        private int ValueToX(int v)
        {
            Rectangle t = TrackBounds;
            // An empty range maps every value to the track start and avoids a division by zero.
            if (m_maximum == m_minimum) return t.Left;
            // The product is computed in long to avoid overflow; range 0..100, track left 22 and
            // width 76 map 50 to 60.
            return t.Left + (int)((long)(v - m_minimum) * t.Width / (m_maximum - m_minimum));
        }

        private int XToValue(int x)
        {
            Rectangle t = TrackBounds;
            // The inverse of ValueToX, rounded: x = 60 gives round(38 * 100 / 76) = 50. The result
            // is clamped, so a press outside the track gives a bound.
            int v = m_minimum + (int)Math.Round((double)(x - t.Left) * (m_maximum - m_minimum) / t.Width);
            return Math.Max(m_minimum, Math.Min(m_maximum, v));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle t = TrackBounds;
            using (var pen = new Pen(ForeColor))
            {
                e.Graphics.DrawLine(pen, t.Left, t.Top, t.Right, t.Top);
                // The tick mark is 7 pixels tall, centred on the track.
                int xt = ValueToX(m_tickMarkValue);
                e.Graphics.DrawLine(pen, xt, t.Top - 3, xt, t.Top + 3);
            }
            int x = ValueToX(m_value);
            // The thumb is 6 by 10 pixels, centred on the value's position.
            var thumb = new Rectangle(x - ThumbWidth / 2, t.Top - 5, ThumbWidth, 10);
            using (var b = new SolidBrush(ForeColor))
            {
                e.Graphics.FillRectangle(b, thumb);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button drags or zooms.
            if (e.Button != MouseButtons.Left) return;
            int xThumb = ValueToX(m_value);
            // Within ThumbWidth of the thumb centre the press starts a drag; capture keeps mouse
            // moves arriving even outside the control.
            if (Math.Abs(e.X - xThumb) <= ThumbWidth)
            {
                m_bDragging = true;
                Capture = true;
                return;
            }

            // A click beside the thumb is a large step toward the click.
            int newValue = XToValue(e.X);
            // A target equal to the current value counts as ZoomIn; the Value setter then changes
            // nothing.
            var action = newValue < m_value ? LargeZoomActions.ZoomOut : LargeZoomActions.ZoomIn;
            var args = new LargeZoomEventArgs(action, m_value, newValue);
            OnLargeZoom(args);
            // A handler that sets Cancel keeps the value unchanged and can zoom by itself.
            if (!args.Cancel)
                Value = newValue;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Each move sets the clamped value under the mouse, so ValueChanged fires once for
            // each distinct value.
            if (m_bDragging)
                Value = XToValue(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_bDragging)
            {
                // Releasing the mouse ends the drag and releases capture.
                m_bDragging = false;
                Capture = false;
            }
        }
    }
}
