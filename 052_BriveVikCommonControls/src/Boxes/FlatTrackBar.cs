using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using BriveVik.Theming.Winforms;
using BriveVik.Theming;
using BriveVik.Common.Graphics;

using BriveVik.WinApi;



namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Stripped down, customizable version of the Windows <see cref="TrackBar"/>, with a large thumb.
    /// The thumb is not intended to be moved by the user.
    /// </summary>
    internal class FlatTrackBar : TrackBar
    {
        /// <summary>
        /// Overload that lets SendMessage fill a RECT, used for the channel and thumb rectangle
        /// queries.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wp, out Win32.RECT rt);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessageInt(IntPtr hwnd, int msg, ref int size, IntPtr rt);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessageInt2(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        #region ------------------------ Fields ------------------------

        private Color m_clrTrackThumb = SystemColors.Highlight;
        /// <summary>
        /// Thumb length kept while no window handle exists; it is pushed to the native control in
        /// OnHandleCreated.
        /// </summary>
        private int m_memTrackThumbWidth = 22;
        private Color m_clrTrackLine = SystemColors.ControlDark;

        //
        // A plethora of win32 messages definitions.
        //
        private int TBS_AUTOTICKS = 0x1;
        private int TBS_FIXEDLENGTH = 0x40;
        private int TBS_NOTICKS = 0x10;
        private int TBM_GETCHANNELRECT = 1024 + 26;
        private int TBM_GETTHUMBRECT = 1024 + 25;
        private int TBM_SETTHUMBLENGTH = 1024 + 27;
        private int TBM_GETTHUMBLENGTH = 1024 + 28;


        /// <summary>
        /// Value where the single tick mark is drawn; it is only drawn when it lies between Minimum
        /// and Maximum.
        /// </summary>
        private int m_tickMarkValue = 50;

        #endregion


        #region ------------------------ Constructor ------------------------

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public FlatTrackBar()
            : base()
        {
            // Custom painting is turned on only where visual styles are available; otherwise the
            // native control paints itself.
            if (TrackBarRenderer.IsSupported)
                SetStyle(ControlStyles.UserPaint, true);

            this.TickStyle = TickStyle.Both;
        }

        #endregion

        #region ------------------------ Properties ------------------------

        /// <summary>
        /// Gets or sets the color used in painting thumb
        /// of the Trackbar.
        /// </summary>
        public Color TrackThumbColor
        {
            get
            {
                return m_clrTrackThumb;
            }
            set
            {
                m_clrTrackThumb = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the trackbar thumb.
        /// </summary>
        [System.ComponentModel.DefaultValue(22)]
        public int TrackThumbWidth
        {
            get
            {
                // Before the handle exists the native control cannot be asked, so the stored width
                // is returned.
                if (!IsHandleCreated)
                    return m_memTrackThumbWidth;
                return ThumbLen;
            }

            set
            {
                // The native call needs a created handle; the stored copy keeps the value for when
                // the handle is created later.
                if (IsHandleCreated)
                    ThumbLen = value;
                m_memTrackThumbWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the color used in painting
        /// line of the Trackbar.
        /// </summary>
        public Color TrackLineColor
        {
            get
            {
                return m_clrTrackLine;
            }
            set
            {
                m_clrTrackLine = value;
            }
        }

        /// <summary>
        /// Overrides base class method in order to modify control parameters before its creation.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cParams = base.CreateParams;
                // Native ticks are removed because OnPaint draws its own tick mark, and the
                // fixed-length style is required for TBM_SETTHUMBLENGTH to take effect.
                cParams.Style = (cParams.Style & ~TBS_AUTOTICKS); // TBS_AUTOTICKS = 0x1
                cParams.Style = (cParams.Style | TBS_NOTICKS); // TBS_NOTICKS = 0x10	
                cParams.Style = (cParams.Style | TBS_FIXEDLENGTH);// TBS_FIXEDLENGTH = 0x40
                return cParams;
            }
        }

        #endregion


        #region ------------------------ Event Handler ------------------------

        /// <summary>
        /// Overrides base class handler.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Reapplies the thumb length, since the native control is created with its own default
            // length.
            ThumbLen = m_memTrackThumbWidth;
        }


        #endregion


        #region ------------------------ Helper Properties ------------------------

        /// <summary>
        /// Gets the rectangle surrounding the trackbar channel.
        /// </summary>
        private Rectangle ChannelRect
        {
            get
            {
                Win32.RECT rt;
                SendMessage(this.Handle, TBM_GETCHANNELRECT, (IntPtr)0, out rt);
                return (Rectangle)rt;
            }
        }

        /// <summary>
        /// Gets the rectangle surrounding the trackbar thumb.
        /// </summary>
        private Rectangle ThumbRect
        {
            get
            {
                Win32.RECT rt;
                SendMessage(this.Handle, TBM_GETTHUMBRECT, (IntPtr)0, out rt);
                return (Rectangle)rt;
            }
        }

        /// <summary>
        /// Gets or sets the trackbar thumb length.
        /// </summary>
        private int ThumbLen
        {
            set
            {
                // Values below 1 are raised to 1, so zero or negative widths still leave a visible
                // thumb.
                int size = Math.Max(1, value);
                Win32.SendMessage(this.Handle, (UInt32)TBM_SETTHUMBLENGTH, (IntPtr)size, (IntPtr)0);
            }

            get
            {
                return SendMessageInt2(this.Handle, TBM_GETTHUMBLENGTH, (IntPtr)0, (IntPtr)0);
            }
        }


        /// <summary>
        /// The value of the "tick mark" that is rendered on the bar.
        /// </summary>
        public int TickMarkValue
        {
            get { return m_tickMarkValue; }
            set { m_tickMarkValue = value; }
        }

        #endregion


        #region ------------------------ Overrides ------------------------

        /// <summary>
        /// Perfom drawings of the modified control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!TrackBarRenderer.IsSupported)
            {
                base.OnPaint(e);
                return;
            }

            float fScale = 1f.Scale(e.Graphics);

            // get info about the evolved rectangles
            Rectangle channelRect = this.ChannelRect;
            // The channel is widened symmetrically to the client width, keeping the same left
            // margin on the right side.
            channelRect.Width = this.ClientRectangle.Width - 2 * channelRect.Left;
            Rectangle thumbRect = this.ThumbRect;


            //
            // draw bar line
            //
            int centerY = channelRect.Top + channelRect.Height / 2;
            using (Pen channelPen = new Pen(this.TrackLineColor, fScale))
                e.Graphics.DrawLine(channelPen, channelRect.Left, centerY, channelRect.Right, centerY);

            //
            // paint the tick mark
            //
            if (TickMarkValue >= this.Minimum && TickMarkValue <= this.Maximum && this.Maximum != this.Minimum)
            {
                // Linear mapping of the tick value onto the channel, shifted by half the thumb so
                // it lines up with the thumb centre. Example: Minimum 0, Maximum 100, value 50,
                // channel left 10 and width 200, thumb 22 wide gives 10 + 100 + 11 = 121. Equal
                // Minimum and Maximum would divide by zero.
                int tickMarkPos = channelRect.Left + ((TickMarkValue - this.Minimum) * channelRect.Width) / (this.Maximum - this.Minimum) + thumbRect.Width / 2;
                using (Pen tickMarkPen = new Pen(this.TrackLineColor, fScale))
                    e.Graphics.DrawLine(tickMarkPen, tickMarkPos, centerY - fScale * 2, tickMarkPos, centerY + fScale * 2);
            }


            //
            // paint the thumb
            //
            using (SolidBrush thumbBrush = new SolidBrush(this.TrackThumbColor))
                e.Graphics.FillRectangle(thumbBrush, thumbRect);
        }

        #endregion
    }
}
