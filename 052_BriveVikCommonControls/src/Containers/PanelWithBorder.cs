using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.Containers
{
	using Color = System.Drawing.Color;
	using Pen = System.Drawing.Pen;
	using Rectangle = System.Drawing.Rectangle;
	using SystemColors = System.Drawing.SystemColors;

	using Graphics = System.Drawing.Graphics;

    using System;
    using System.ComponentModel;

    /// <summary>
    /// A panel with (colorable) borders
    /// </summary>
    public class PanelWithBorder : Panel
    {
        /// <summary>
        /// Set to false to draw the border even if there is no scrollbar to be drawn.
        /// When the border only has to be visible when there are scrollbars, set to true.
        /// </summary>
        private bool _BorderRequiresScrollbars;

        /// <summary>
        /// Set to false to draw the border even if there is no scrollbar to be drawn.
        /// When the border only has to be visible when there are scrollbars, set to true.
        /// </summary>
        [DefaultValue(false)]
        public bool BorderRequiresScrollbars { get => _BorderRequiresScrollbars; set => _BorderRequiresScrollbars = value; }

        /// <summary>
        /// Create a new instance of the class with the given bordercolor.
        /// </summary>
        /// <param name="borderColor">Border color.</param>
        public PanelWithBorder(Color borderColor) : this()
        {
            BorderColor = borderColor;
        }

        /// <summary>
        /// Create a new instance of the class.
        /// </summary>
        public PanelWithBorder()
        {
            // The one-pixel frame reserved here is what the WM_NCPAINT handler paints over; with
            // None nothing is drawn.
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Get createparams.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                if (DesignMode)
                {
                    return base.CreateParams;
                }
                var cp = base.CreateParams;
                return cp;
            }
        }

        #region generated code

        /// <summary>
        /// should serialize bordercolor.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return _BorderColor != DefaultBorderColor;
        }

        /// <summary>
        /// Reset bordercolor.
        /// </summary>
        private void ResetBorderColor()
        {
            _BorderColor = DefaultBorderColor;
        }

        /// <summary>
        /// Color of the border.
        /// </summary>
        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                if (_BorderColor == value) return;
                _BorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The default border color for instances of this class.
        /// </summary>
        public static Color DefaultBorderColor { get; set; } = SystemColors.ControlDark;

        #endregion

        //static initializer
        static PanelWithBorder()
        {
            AmbientColorTheming.SetCustomTheming(typeof(PanelWithBorder), ApplyTheme, false, true);
        }

        /// <summary>
        /// Read at construction, so changing DefaultBorderColor later affects only new instances
        /// and what ShouldSerializeBorderColor reports.
        /// </summary>
        private Color _BorderColor = DefaultBorderColor;

        private static void ApplyTheme(Control c, ApplyColorSchemeArgs e)
        {
            if (!(c is PanelWithBorder cPwb)) return;

            // A fully transparent border stays transparent when a theme is applied.
            if (cPwb.BorderColor.A != 0)
            {
                cPwb.BorderColor = cPwb.BackColor.Extremize(20);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so the standard frame is painted before the custom
            // rectangle is drawn over it.
            base.WndProc(ref m);
            HandleWndProc(ref m, this, this.BorderStyle, this.BorderColor, BorderRequiresScrollbars);
            if (m.Msg == WM_REDRAWFRAME)
            {
                // Cleared only after the message is handled, so the next resize can post again.
                _postedWmRedrawFrame = false;
            }
        }

        /// <summary>
        /// Uses no instance state, so it must be called after base.WndProc by any control using it.
        /// </summary>
        public static void HandleWndProc(ref Message m, ScrollableControl sc, BorderStyle borderStyle, Color borderColor, bool borderRequiresScrollbars)
        {
            if (m.Msg == 0x85)
            {
                //0x85 = WM_NCPAINT
                if (borderStyle != BorderStyle.None)
                {
                    m.Result = IntPtr.Zero;
                    var hdc = Win32.GetDCEx(sc.Handle, IntPtr.Zero, (Win32.DeviceContextValues)0x10001);
                    if (hdc != IntPtr.Zero)
                    {
                        Graphics g = Graphics.FromHdc(hdc);

                        Color borderActualColor = borderColor;
                        if (borderRequiresScrollbars)
                        {
                            if (!(sc.VerticalScroll?.Visible ?? false))
                            {
                                if (!(sc.HorizontalScroll?.Visible ?? false))
                                {
                                    // With no scrollbar visible, the frame keeps its space but is
                                    // painted in the back colour so it blends in.
                                    borderActualColor = sc.BackColor;
                                }
                            }
                        }

                        using (var p = new Pen(borderActualColor, 0))
                        {
                            // DrawRectangle covers width plus one pixel, so a 100 by 50 panel is
                            // framed from 0,0 to 99,49, the last pixels inside the window. A pen
                            // width of 0 always draws one pixel wide.
                            g.DrawRectangle(p, new Rectangle(0, 0, sc.Width - 1, sc.Height - 1));
                        }
                        // The Graphics is disposed before its device context is released.
                        g.Dispose();
                        Win32.ReleaseDC(sc.Handle, hdc);
                    }
                }
            }
            else if (m.Msg == WM_REDRAWFRAME)
            {
                // Frame repaints the non-client area, and UpdateNow does it before the call
                // returns.
                RedrawWindow(sc.Handle, IntPtr.Zero, IntPtr.Zero, RedrawWindowFlags.Invalidate | RedrawWindowFlags.UpdateNow |
                                                                  RedrawWindowFlags.Frame);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (DesignMode)
            {
                //this kludge is required to make re-draws occur immediately at designtime instead of once you mouse over the designer window.
                RecreateHandle();
            }
            // The flag keeps at most one redraw message pending, however many resizes arrive
            // before it is handled.
            if (IsHandleCreated && (BorderStyle != BorderStyle.None) && !_postedWmRedrawFrame)
            {
                _postedWmRedrawFrame = true;
                Win32.PostMessage(Handle, WM_REDRAWFRAME, 0, IntPtr.Zero);
            }
        }

        [DllImport("user32.dll", EntryPoint = "RedrawWindow")]
        private static extern bool NativeRedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);

        /// <summary>
        /// Redraws the window. Where the API is not available (Mono) false is returned: Mono paints
        /// the standard frame itself.
        /// </summary>
        public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags)
        {
            try
            {
                return NativeRedrawWindow(hWnd, lprcUpdate, hrgnUpdate, flags);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        [Flags]
        public enum RedrawWindowFlags : uint
        {
            Invalidate = 0x1,
            InternalPaint = 0x2,
            Erase = 0x4,
            Validate = 0x8,
            NoInternalPaint = 0x10,
            NoErase = 0x20,
            NoChildren = 0x40,
            AllChildren = 0x80,
            UpdateNow = 0x100,
            EraseNow = 0x200,
            Frame = 0x400,
            NoFrame = 0x800
        }

        /// <summary>
        /// Lies in the WM_USER range, so it does not clash with system messages.
        /// </summary>
        private const int WM_REDRAWFRAME = 0x0401;
        private bool _postedWmRedrawFrame;
    }
}
