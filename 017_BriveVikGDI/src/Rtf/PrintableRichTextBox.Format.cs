using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.GDI.Interop;

namespace BriveVik.GDI.Rtf
{
    public partial class PrintableRichTextBox
    {
        #region Win32
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left, top, right, bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CHARRANGE
        {
            public int cpMin, cpMax;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct XFORM
        {
            public float eM11, eM12, eM21, eM22, eDx, eDy;
        }

        [DllImport("gdi32.dll")]
        private static extern int SetGraphicsMode(IntPtr hdc, int iMode);

        [DllImport("gdi32.dll")]
        private static extern int SetWorldTransform(IntPtr hdc, ref XFORM lpxf);

        private const uint EM_FORMATRANGE = 0x0400 + 57;
        private const int GM_ADVANCED = 2;
        private const int TwipsPerInch = 1440;
        #endregion

        /// <summary>
        /// True where the control is the Windows rich edit control, which can format into any
        /// device context (EM_FORMATRANGE); elsewhere (Mono) the control lays the text out itself
        /// and is drawn through a bitmap.
        /// </summary>
        private static bool UseFormatRange
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Height in pixels of g that the text takes when wrapped at width (pixels of g).
        /// </summary>
        public int MeasureHeight(Graphics g, int width)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }
            if (TextLength == 0 || width <= 0)
            {
                return 0;
            }
            if (UseFormatRange)
            {
                return MeasureHeightFormatRange(g, width);
            }

            float screenDpiX, screenDpiY;
            GetControlDpi(out screenDpiX, out screenDpiY);
            LayoutAt((int)Math.Ceiling(width * screenDpiX / g.DpiX), Height);
            float heightScreen = GetTextBottom(screenDpiY);
            return (int)Math.Ceiling(heightScreen * g.DpiY / screenDpiY);
        }

        /// <summary>
        /// Draws the text into destination (world coordinates of g, taken as pixels), wrapped at
        /// its width and cut at its bottom; the background is left as it is.
        /// </summary>
        public void FormatRange(Graphics g, Rectangle destination)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }
            if (TextLength == 0 || destination.Width <= 0 || destination.Height <= 0)
            {
                return;
            }
            if (UseFormatRange)
            {
                FormatRangeNative(g, destination);
                return;
            }

            float screenDpiX, screenDpiY;
            GetControlDpi(out screenDpiX, out screenDpiY);
            int w = Math.Max(1, (int)Math.Ceiling(destination.Width * screenDpiX / g.DpiX));
            int h = Math.Max(1, (int)Math.Ceiling(destination.Height * screenDpiY / g.DpiY));
            LayoutAt(w, h);

            // The control paints its background colour; that colour is keyed out when the bitmap
            // is drawn, so only the text reaches g.
            Color background = BackColor;
            using (var bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                DrawToBitmap(bmp, new Rectangle(0, 0, w, h));
                using (var attributes = new ImageAttributes())
                {
                    // libgdiplus still clips with the world transform the clip was set under
                    // after a transform was multiplied in (the text element's), which cut the text
                    // away; set as a whole, the transform makes it clip under the current one.
                    using (var transform = g.Transform)
                        g.Transform = transform;
                    attributes.SetColorKey(background, background);
                    g.DrawImage(bmp,
                        new Rectangle(destination.X, destination.Y, destination.Width, destination.Height),
                        0, 0, w, h, GraphicsUnit.Pixel, attributes);
                }
            }
        }

        #region Windows: EM_FORMATRANGE
        private unsafe int MeasureHeightFormatRange(Graphics g, int width)
        {
            float dpiX = g.DpiX, dpiY = g.DpiY;
            IntPtr hdc = g.GetHdc();
            try
            {
                var fr = new FORMATRANGE();
                fr.hdc = fr.hdcTarget = hdc;
                fr.rc.right = (int)(width * TwipsPerInch / dpiX);
                fr.rc.bottom = int.MaxValue / 2;
                fr.rcPage = fr.rc;
                fr.chrg.cpMin = 0;
                fr.chrg.cpMax = -1;
                // wParam 0: measure only; rc.bottom comes back as the height used.
                Module1.SendMessageW((HWND__*)Handle.ToPointer(), EM_FORMATRANGE, 0ul, (long)(IntPtr)(&fr));
                Module1.SendMessageW((HWND__*)Handle.ToPointer(), EM_FORMATRANGE, 0ul, 0L);
                return (int)Math.Ceiling(fr.rc.bottom * dpiY / TwipsPerInch);
            }
            finally
            {
                g.ReleaseHdc(hdc);
            }
        }

        private unsafe void FormatRangeNative(Graphics g, Rectangle destination)
        {
            float dpiX = g.DpiX, dpiY = g.DpiY;
            // World to device of g, handed to the device context so the text follows g's
            // transform and page unit.
            var pts = new[] { new PointF(0, 0), new PointF(1, 0), new PointF(0, 1) };
            g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, pts);
            var xf = new XFORM
            {
                eM11 = pts[1].X - pts[0].X,
                eM12 = pts[1].Y - pts[0].Y,
                eM21 = pts[2].X - pts[0].X,
                eM22 = pts[2].Y - pts[0].Y,
                eDx = pts[0].X,
                eDy = pts[0].Y,
            };

            // Graphics2DC selects g's clip into the context and restores the context afterwards.
            using (var g2dc = new Graphics2DC())
            {
                IntPtr hdc = g2dc.GetHDC(g);
                if (hdc == IntPtr.Zero)
                {
                    return;
                }
                SetGraphicsMode(hdc, GM_ADVANCED);
                SetWorldTransform(hdc, ref xf);

                var fr = new FORMATRANGE();
                fr.hdc = fr.hdcTarget = hdc;
                fr.rc.left = (int)(destination.Left * TwipsPerInch / dpiX);
                fr.rc.top = (int)(destination.Top * TwipsPerInch / dpiY);
                fr.rc.right = (int)(destination.Right * TwipsPerInch / dpiX);
                fr.rc.bottom = (int)(destination.Bottom * TwipsPerInch / dpiY);
                fr.rcPage = fr.rc;
                fr.chrg.cpMin = 0;
                fr.chrg.cpMax = -1;
                // wParam 1: render.
                Module1.SendMessageW((HWND__*)Handle.ToPointer(), EM_FORMATRANGE, 1ul, (long)(IntPtr)(&fr));
                Module1.SendMessageW((HWND__*)Handle.ToPointer(), EM_FORMATRANGE, 0ul, 0L);
            }
        }
        #endregion

        #region Mono: the control's own layout
        private void GetControlDpi(out float dpiX, out float dpiY)
        {
            using (Graphics gc = CreateGraphics())
            {
                dpiX = gc.DpiX;
                dpiY = gc.DpiY;
            }
        }

        /// <summary>
        /// Wraps the text at the width (pixels of the control); the handle must exist for the
        /// control to lay the text out.
        /// </summary>
        private void LayoutAt(int width, int height)
        {
            if (!IsHandleCreated)
            {
                CreateHandle();
            }
            Size = new Size(Math.Max(1, width), Math.Max(1, height));
        }

        /// <summary>
        /// Bottom of the last line: the top of the last character plus its line height.
        /// </summary>
        private float GetTextBottom(float dpiY)
        {
            int last = TextLength - 1;
            Point p = GetPositionFromCharIndex(last);
            int selStart = SelectionStart, selLength = SelectionLength;
            Select(last, 1);
            Font f = SelectionFont ?? Font;
            Select(selStart, selLength);
            return p.Y + f.GetHeight(dpiY);
        }
        #endregion
    }

    /// <summary>
    /// Holds the one PrintableRichTextBox the RTFRenderer formats with: a form that is never
    /// shown, whose control has a handle so the text is laid out.
    /// </summary>
    public class PrintableRichTextBoxHolder : Form
    {
        public PrintableRichTextBox richTextBox1;

        public PrintableRichTextBoxHolder()
        {
            InitializeComponent();
            CreateHandle();
            IntPtr h = richTextBox1.Handle;
        }

        private void InitializeComponent()
        {
            this.richTextBox1 = new PrintableRichTextBox();
            this.SuspendLayout();
            this.richTextBox1.BorderStyle = BorderStyle.None;
            this.richTextBox1.ScrollBars = RichTextBoxScrollBars.None;
            this.richTextBox1.WordWrap = true;
            this.richTextBox1.BackColor = Color.White;
            this.richTextBox1.Location = new Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(300, 300);
            this.richTextBox1.TabIndex = 0;
            this.ClientSize = new Size(300, 300);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PrintableRichTextBoxHolder";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
