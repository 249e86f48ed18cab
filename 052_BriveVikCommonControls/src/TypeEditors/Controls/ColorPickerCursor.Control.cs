/*
 * Shows a live screen color sample that follows the mouse. Each timer tick invalidates the control
 * only when the cursor has moved. Each paint then moves the owning form so it is centered on the
 * cursor, samples a screen pixel, and draws a swatch, a small marker at the cursor and, if
 * enabled, the color value as text. A click, or Escape seen as a key event or by polling during
 * paint, sets the result state and raises ColorPicked on the owning ColorPickerCursor form. The
 * owning form assigns the Form back-reference in its constructor, and the enabled paint path
 * relies on it being set.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using BriveVik.Common;
using System.ComponentModel;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    public class ColorPickerCursorControl : UserControl
    {
        private ColorPickerCursor _Form;

        /// <summary>
        /// Returns 64 × 64 scaled by the auto-scale factor reported for IntPtr.Zero. The int cast
        /// truncates, so a factor of 1.25 gives 80 × 80 and a factor of 1.5 gives 96 × 96.
        /// </summary>
        public Size GetDefaultSize()
        {
            SizeF aspect = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
            int xbyte = (int)(64F * aspect.Width);
            int cbyte = (int)(64F * aspect.Height);

            return new Size(xbyte, cbyte);
        }

        /// <summary>
        /// Stays stopped until the owning form starts it on load; its ticks request repaints only
        /// after cursor movement.
        /// </summary>
        private System.Windows.Forms.Timer _UpdateTimer = new System.Windows.Forms.Timer();
        private bool _ShowColorValue = true;

        /// <summary>
        /// Cursor position at the last tick that caused a repaint. It starts as Point.Empty, so the
        /// first tick with the cursor anywhere else repaints.
        /// </summary>
        private Point _LastPosition = Point.Empty;


        /// <summary>
        /// Pen width of the border drawn around the color swatch in OnPaint.
        /// </summary>
        public int BorderWidth { get; set; } = 1;
        public Color BorderColor { get; set; } = SystemColors.WindowText;


        public ColorPickerCursorControl()
            : base()
        {
            _UpdateTimer.Tick += _UpdateTimer_Tick;

            Size = GetDefaultSize();
            return;
        }

        [Description("The moving glass, if the user clicks on this")]
        public ColorPickerCursor Form
        {
            get
            {
                return _Form;
            }
            internal set
            {
                _Form = value;
            }
        }

        /// <summary>
        /// Gates both painting and timer-driven invalidation. It is false when the control is
        /// hidden, disabled or in the designer, and the control then paints like an ordinary
        /// UserControl.
        /// </summary>
        [Browsable(false)]
        public bool IsEnabled
        {
            get
            {
                return (Visible && Enabled && !DesignMode);
            }
        }

        [Description("Get/set if the current cursor position should be shown")]
        public bool ShowColorValue
        {
            get
            {
                return _ShowColorValue;
            }
            set
            {
                // Repaints at once, so the text band appears or disappears without waiting for
                // cursor movement.
                _ShowColorValue = value;
                Invalidate();
            }
        }

        [Description("Get the timer that updates the display in an interval")]
        public System.Windows.Forms.Timer UpdateTimer
        {
            get
            {
                return _UpdateTimer;
            }
        }

        /// <summary>
        /// Set by pressing Escape, seen in OnKeyDown or OnPaint; once it is true, PixelColor returns
        /// Color.Empty.
        /// </summary>
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Samples the screen at the current cursor position on every read rather than returning
        /// the last painted color.
        /// </summary>
        [Description("Get the color of the current pixel")]
        public Color PixelColor
        {
            get
            {
                if (Cancelled) return Color.Empty;
                var color = GetColorFromPoint(Cursor.Position);
                return color;
            }
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // When disabled, the base background is painted as usual; when enabled, OnPaint fills
            // the background itself.
            if (!IsEnabled)
            {
                base.OnPaintBackground(e);
                return;
            }
            // not calling base will result in no background at all
            // using this you can make it transparent
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // A negative GetAsyncKeyState result means Escape is down right now. The owning form
            // is shown without activation, so key presses may never reach OnKeyDown; polling here
            // catches Escape on any repaint. The !Cancelled check raises the event only once, and
            // Deferrer queues the raise instead of running it inside the paint.
            if (WinApi.Win32.GetAsyncKeyState(Keys.Escape) < 0)
            {
                // bad hack...
                if (Form != null && !Cancelled)
                {
                    Cancelled = true;
                    Deferrer.EnqueueDeferredAction(Form.RaiseColorPicked);
                }
            }

            base.OnPaint(e);

            // Disabled or design-time controls stop after the base paint.
            if (!IsEnabled) return;

            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;

            // ptScreen drives both the centering below and the sample point. With the cursor at
            // (500, 300) and a 64 × 64 control, the form moves to (468, 268).
            Point ptScreen = Cursor.Position;
            // works only for the current screen
            Screen screen = Screen.FromPoint(ptScreen);
            Rectangle rtScreen = screen.Bounds;
            // total bounds (from all screens)
            Rectangle rtAll = screen.Bounds;
            foreach (Screen scr in Screen.AllScreens) rtAll = Rectangle.Union(rtAll, scr.Bounds);

            Point ptForm = new Point(0, 0);
            // position center rectangle at cusor-position
            Point ptSize = new Point(Cursor.Position.X - this.Width / 2,
                                     Cursor.Position.Y - this.Height / 2);

            // position of the form we are currently on
            _Form.Location = ptSize;

            // The sample comes from one pixel left of the cursor, so a cursor at (500, 300) reads
            // (499, 300).
            Point ptColor = new Point(ptScreen.X - 1, ptScreen.Y);
            // take a color sample ahead
            Color cr = GetColorFromPoint(ptColor);



            // The owning form sets BackColor to its TransparencyKey, so this fill makes the client
            // area see-through except for what is drawn after it.
            using (SolidBrush br = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(br, ClientRectangle);
            }

            // color of current pixel (left of the cursor)
            Rectangle rtFirstColor = new Rectangle(0, 0, 30, 20);
            // The swatch is a fixed 30 × 20 pixels at the top-left corner and is not DPI-scaled.
            using (SolidBrush br = new SolidBrush(cr))
            {
                e.Graphics.FillRectangle(br, rtFirstColor);
            }


            // The border starts as ForeColor and changes only when it would blend in. The form
            // sets ForeColor to white (brightness 1.0), so a sample with brightness 0.8 puts both
            // above 0.7 and the border turns black; a dark sample against a dark ForeColor turns
            // it white.
            Color crBorder = ForeColor;
            if ((cr.GetBrightness() < 0.2f) && (crBorder.GetBrightness() < 0.2f)) crBorder = Color.White;
            if ((cr.GetBrightness() > 0.7f) && (crBorder.GetBrightness() > 0.7f)) crBorder = Color.Black;
            // border of the current pixel
            using (Pen pen = new Pen(crBorder, BorderWidth))
            {
                e.Graphics.DrawRectangle(pen, rtFirstColor);
            }




            // With the form centered on the cursor, this is about the middle of the client area,
            // for example (32, 32) on a 64 × 64 control.
            var ptDisplayLocation = this.PointToClient(ptScreen);

            // our display is in the center...
            Rectangle rtSquare = new Rectangle(ptDisplayLocation.X,
                                               ptDisplayLocation.Y,
                                               ((int)2).Scale(e.Graphics.DpiX / 96f),
                                               ((int)2).Scale(e.Graphics.DpiY / 96f)
                );

            using (SolidBrush br = new SolidBrush(cr))
            {
                e.Graphics.FillRectangle(br, rtSquare);
            }

            // The text band is the bottom quarter of the client area: a height of 64 gives a
            // 16-pixel band starting at y 48.
            if (ShowColorValue)
            {
                // thats the rectangle, we can display the text in
                int cyte = ClientSize.Height / 4;
                Rectangle rtText = new Rectangle(0,
                                                 ClientSize.Height - cyte,
                                                 ClientSize.Width,
                                                 cyte);


                using (SolidBrush br = new SolidBrush(SystemColors.Info))
                {
                    e.Graphics.FillRectangle(br, rtText);
                }

                // The GDI color is converted to a BriveVik color before ColorRGBTypeConverter
                // formats it as text.
                string s = Common.TypeConverter.ColorRGBTypeConverter.ColorToString(BriveVik.Drawing.Winforms.Extensions.FromGDI(cr));
                TextRenderer.DrawText(e.Graphics, s, SystemFonts.DialogFont,
                                                 rtText, SystemColors.InfoText);


                // DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one keeps
                // the one-pixel outline (pen width 0) inside the band.
                rtText.Width--;
                rtText.Height--;
                using (Pen pen = new Pen(SystemColors.InfoText, 0f))
                    e.Graphics.DrawRectangle(pen, rtText);
            }

            return;
        }

        /// <summary>
        /// The timer is stopped first and restarted in finally, so it keeps running after the early
        /// return for an unchanged position. Repaints happen at most once per interval and only
        /// after the cursor moves.
        /// </summary>
        private void _UpdateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateTimer.Stop();
                if (this.IsEnabled)
                {
                    if (_LastPosition == Cursor.Position) return; // not changed

                    _LastPosition = Cursor.Position;
                    Invalidate();
                }
            }
            finally
            {
                UpdateTimer.Start();
            }
        }

        /// <summary>
        /// Copies the single screen pixel at ptScreen into a 1 × 1 bitmap and reads it back; the
        /// bitmap and its Graphics are disposed before the method returns.
        /// </summary>
        private Color GetColorFromPoint(Point ptScreen)
        {
            // sample color at position
            var cr = Color.Empty;
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (var gfx = System.Drawing.Graphics.FromImage(bmp))
                {
                    Rectangle rt = new Rectangle(ptScreen, bmp.Size);
                    gfx.CopyFromScreen(rt.Location,
                                        new Point(0, 0), bmp.Size);
                }
                cr = bmp.GetPixel(0, 0);
            }
            return cr;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            // A click leaves Cancelled untouched, so handlers reading PixelColor get a live sample
            // unless Escape was pressed earlier.
            if (this.Form != null) Form.RaiseColorPicked();
            return;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Cancelled is set before the event is raised, so handlers already see Cancelled true
            // and PixelColor as Color.Empty.
            if (e.KeyCode == Keys.Escape && this.Form != null)
            {
                Cancelled = true;

                Form.RaiseColorPicked();
            }
            return;
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            return;
        }
    }

}
