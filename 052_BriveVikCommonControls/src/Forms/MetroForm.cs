/*
 * Turns a standard sizable WinForms window into a self-drawn form: it paints its own caption bar,
 * title, border outline and size grip, and uses child buttons as its window buttons. The form
 * stays sizable, but WndProc makes the client area cover the whole window. It also answers the
 * non-client hit test itself, so dragging and resizing still work, and consumes most non-client
 * paint messages. CaptionBarHeight and FrameBorderWidth drive the shared layout: Padding, button
 * placement, the title rectangle, hit-test bands and the region used when maximized. OnLoad must
 * run before any of this takes effect, because it creates the buttons and applies the first
 * window-state layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BriveVik.Common.Help.HelpEvent;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.Forms
{
	using Graphics = System.Drawing.Graphics;

    /// <summary>
    /// Represents a metro borderless form with a caption bar 
    /// </summary>
    public class MetroForm : Form
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of the MetroForm
        /// </summary>
        public MetroForm()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer let OnPaintBackground and
            // OnPaint draw the caption without flicker. ResizeRedraw repaints the whole form on
            // every resize, because the caption fill, border outline and size grip all depend on
            // the current size.
            SetStyle(ControlStyles.UserPaint
               | ControlStyles.ResizeRedraw
               | ControlStyles.AllPaintingInWmPaint
               | ControlStyles.OptimizedDoubleBuffer
               , true);
            Name = "MetroForm";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.Sizable;

            Version systemVersion = Environment.OSVersion.Version;
            IsWin11 = systemVersion >= new Version(10, 0, 22000, 0);
            // The four border windows exist only when the system drop shadow is enabled. Otherwise
            // they stay null, which is why Dispose and OnLoad check for null.
            if (SystemInformation.IsDropShadowEnabled)
            {
                _BorderWindowLeft = new BorderEffectWindow(DesignMode ? null : this, DockStyle.Left);
                _BorderWindowTop = new BorderEffectWindow(DesignMode ? null : this, DockStyle.Top);
                _BorderWindowRight = new BorderEffectWindow(DesignMode ? null : this, DockStyle.Right);
                _BorderWindowBottom = new BorderEffectWindow(DesignMode ? null : this, DockStyle.Bottom);
            }
        }
        #endregion

        /// <summary>
        /// The base form is disposed first. Then the WindowStateChanged subscribers are dropped and
        /// any border windows created by the constructor are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            WindowStateChanged = null;
            _BorderWindowLeft?.Dispose();
            _BorderWindowTop?.Dispose();
            _BorderWindowRight?.Dispose();
            _BorderWindowBottom?.Dispose();
        }

        #region Metro properties
        private Color titleBarBackColor = Color.White;

        /// <summary>
        /// Each of the four caption colors is chosen in the paint methods by IsActivated. Setting
        /// any of them only invalidates the form, and the new color shows on the next paint.
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(typeof(Color), "White")]
        public Color TitleBarBackColor
        {
            get { return titleBarBackColor; }
            set
            {
                titleBarBackColor = value;
                Invalidate(false);
            }
        }

        private Color titleBarForeColor = Color.Black;

        [Category("Metro Appearance")]
        [DefaultValue(typeof(Color), "Black")]
        public Color TitleBarForeColor
        {
            get { return titleBarForeColor; }
            set
            {
                titleBarForeColor = value;
                Invalidate(false);
            }
        }

        private Color inactiveTitleBarBackColor = Color.White;

        [Category("Metro Appearance")]
        [DefaultValue(typeof(Color), "White")]
        public Color InactiveTitleBarBackColor
        {
            get { return inactiveTitleBarBackColor; }
            set
            {
                inactiveTitleBarBackColor = value;
                Invalidate(false);
            }
        }

        private Color inactiveTitleBarForeColor = Color.Gray;

        [Category("Metro Appearance")]
        [DefaultValue(typeof(Color), "Gray")]
        public Color InactiveTitleBarForeColor
        {
            get { return inactiveTitleBarForeColor; }
            set
            {
                inactiveTitleBarForeColor = value;
                Invalidate(false);
            }
        }

        /// <summary>
        /// The instance font is copied from the static default when the form is constructed.
        /// Changing DefaultTitleFont later affects only forms created afterwards.
        /// </summary>
        private Font titleFont = defaultTitleFont;

        private static Font defaultTitleFont = new Font("Segoe UI", 9, FontStyle.Regular, GraphicsUnit.Point);

        /// <summary>
        /// This property reads and writes a static field, so a value set through any instance
        /// becomes the default title font for every MetroForm constructed after that.
        /// </summary>
        public Font DefaultTitleFont
        {
            get
            {
                return defaultTitleFont;
            }
            set
            {
                defaultTitleFont = value;
            }
        }

        [Category("Metro Appearance")]
        [DefaultValue(typeof(Font), "[Font: Name=Segoe UI, Size=9, Units=3, GdiCharSet=1, GdiVerticalFont=False]")]
        public Font TitleFont
        {
            get { return titleFont; }
            set
            {
                titleFont = value;
                Invalidate(false);

            }
        }

        private HorizontalAlignment titleAlignment = HorizontalAlignment.Left;

        /// <summary>
        /// Specifies the text alignement for the title.
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TitleAlignment
        {
            get { return titleAlignment; }
            set
            {
                titleAlignment = value;
                Invalidate(false);
            }
        }

        private int captionBarHeight = 30;
        
        /// <summary>
        /// Changing the caption height rebuilds Padding through RecalcPadding, moves the window
        /// buttons to the new height and repaints. WndProc and OnWindowStateChanged both set it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int CaptionBarHeight
        {
            get { return captionBarHeight; }
            set
            {
                captionBarHeight = value;
                RecalcPadding();
                UpdateWindowButtonPosition();
                Invalidate(false);
            }
        }

        private int frameBorderWidth = 0;

        /// <summary>
        /// This is the width of the system frame that WndProc measures on the first non-client size
        /// calculation. It sizes the hit-test bands and the region cut in when maximized. Setting
        /// it rebuilds Padding but does not move the buttons.
        /// </summary>
        public int FrameBorderWidth
        {
            get { return frameBorderWidth; }
            set
            {
                frameBorderWidth = value;
                RecalcPadding();
                Invalidate(false);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                // The top padding is never allowed below the caption bar height, so docked or
                // anchored children cannot slide under the caption. For example, with a 30-pixel
                // caption, assigning a top of 10 stores 30.
                if (value.Top < CaptionBarHeight)
                    value.Top = CaptionBarHeight;
                base.Padding = value;
            }
        }

        private bool isResizable = true;

        /// <summary>
        /// Gets or sets value indicating that the form can be resizable or not.
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(true)]
        public bool Resizable
        {
            get { return isResizable; }
            // No repaint happens here. The new value takes effect on the next hit test and on the
            // next paint of the size grip.
            set { isResizable = value; }
        }

        #endregion

        [DllImport("uxtheme.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hWnd, string appname, string idlist);

        #region OnLoad
        /// <summary>
        /// The form is placed before base.OnLoad raises Load, so handlers see the final location.
        /// The caption layout, system menu changes and buttons are built only after Load, and then
        /// the current window state is applied once.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SetDefaultWindowLocation();
            // base.OnLoad can trigger a window-state change. While this flag is set,
            // OnWindowStateChanged returns at once, and the finally block clears the flag even if
            // a Load handler throws.
            _SuspendWindowStateChanged = true;
            try
            {
                base.OnLoad(e);
            } finally
            {
                _SuspendWindowStateChanged = false;
            }
            RecalcPadding();
            OnTitleBarChanged(EventArgs.Empty);

            // RemoveCloseButton needs Handle, which this access creates if needed.
            // InsertSystemButtons must run before UpdateWindowButtonPosition, because the
            // positioning step only moves buttons that are already in windowButtonList.
            RemoveRoundedCorners();
            RemoveCloseButton();
            InsertSystemButtons();
            UpdateWindowButtonPosition();

            // Passing Normal as the previous state applies the maximized layout right away if the
            // form was loaded maximized. It also raises WindowStateChanged once for subscribers.
            OnWindowStateChanged(FormWindowState.Normal);

            // The border windows are shown only while the form itself is visible and the drop
            // shadow setting is still on.
            if (!DesignMode && _BorderWindowLeft != null)
            {
                bool visible = Visible && SystemInformation.IsDropShadowEnabled;

                _BorderWindowLeft.Visible = visible;
                _BorderWindowTop.Visible = visible;
                _BorderWindowRight.Visible = visible;
                _BorderWindowBottom.Visible = visible;
            }
        }

        protected virtual void OnTitleBarChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Every start position except Manual first snaps to the top-left of the primary working
        /// area, which is the location that remains if nothing below applies. CenterParent without
        /// a ParentForm falls through to the screen-centering branch.
        /// </summary>
        void SetDefaultWindowLocation()
        {
            FormStartPosition position = StartPosition;
            if (position != FormStartPosition.Manual)
            {
                Location = new Point(Screen.PrimaryScreen.WorkingArea.Left, Screen.PrimaryScreen.WorkingArea.Top);
            }

            if (position == FormStartPosition.CenterParent)
            {
                if (ParentForm == null)
                {
                    position = FormStartPosition.CenterScreen;
                } else
                {
                    // The form is centered on the parent's bounds, with 5 extra pixels added to
                    // its size. For example, a parent centered at (600,400) and an 800x600 form
                    // give (198,97).
                    int x = GeometryExtensionMethods.GetCenter(ParentForm.Bounds).X - (Width + 5) / 2;
                    int y = GeometryExtensionMethods.GetCenter(ParentForm.Bounds).Y - (Height + 5) / 2;
                    Location = new Point(x, y);
                }
            }

            if (position == FormStartPosition.WindowsDefaultLocation ||
                position == FormStartPosition.WindowsDefaultBounds ||
                position == FormStartPosition.CenterScreen)
            {
                // This centers on the primary working area using the same 5-pixel allowance. For a
                // 1920x1040 area and an 800x600 form, x=(1920-805)/2=557 and y=(1040-605)/2=217.
                int srcWidth = Screen.PrimaryScreen.WorkingArea.Width;
                int srcHeight = Screen.PrimaryScreen.WorkingArea.Height;
                int x = (srcWidth - (Width + 5)) / 2;
                int y = (srcHeight - (Height + 5)) / 2;
                Location = new Point(x, y);
            }
        }

        #endregion

        #region OnPaint

        /// <summary>
        /// After the base clears the background, the top CaptionBarHeight pixels are filled with
        /// the active or inactive caption color, and a one-pixel outline is drawn around the client
        /// rectangle.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            Color color = IsActivated ? TitleBarBackColor : InactiveTitleBarBackColor;
            Color defaultBorderColor = Color.FromArgb(0x83, 0x83, 0x83);
            // The && binds tighter than ?:, so the fixed gray 0x838383 is used only outside design
            // mode while the form is inactive. In every other case the outline comes from Dark(20)
            // applied to the caption color.
            Color borderColor = !DesignMode && 
                (!IsActivated) ? defaultBorderColor : color.Dark(20);
            using (SolidBrush bgBrush = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(bgBrush, 0, 0, Width, CaptionBarHeight);
            }

            using (Pen border = new Pen(borderColor))
            {
                // Width-1 and Height-1 keep the right and bottom edges of the outline inside the
                // client area, because DrawRectangle draws one pixel past its width and height.
                e.Graphics.DrawRectangle(
                    border
                    , ClientRectangle.Left
                    , ClientRectangle.Top
                    , ClientRectangle.Width - 1
                    , ClientRectangle.Height - 1);
            }
        }



        /// <summary>
        /// The title text is drawn between the left margin and the window buttons, vertically
        /// centered in the caption band. It is cut with an ellipsis when it does not fit, and it is
        /// followed by the optional size grip.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color color = IsActivated ? TitleBarBackColor : InactiveTitleBarBackColor;
            Color titlebarForecolor = IsActivated ? TitleBarForeColor : InactiveTitleBarForeColor;

            SizeF autoScale = this.GetAutoScaleFactor();
            // draw title bar string
            Rectangle measuredTitleWidth = MeasureText(e.Graphics, this.ClientRectangle,
                TitleFont, this.Text, TextFormatFlags.Default);
            // When the form is maximized, the frame strip is clipped off by the region, so the
            // title starts below it. Otherwise a one-pixel gap is left for the outline.
            int captionBarTop = WindowState == FormWindowState.Maximized ? frameBorderWidth : 1;
            int captionBarHeight = this.captionBarHeight - captionBarTop;

            // The last entry enumerated from windowButtonList is the last button added, which
            // UpdateWindowButtonPosition places leftmost, so its X is where the title must stop.
            // With no buttons, the full client width is used.
            int titleRightEdge = (windowButtonList?.Count > 0) ? windowButtonList.Last().Value.Location.X  : ClientRectangle.Width;
            Rectangle rect = new Rectangle((int)(6 * autoScale.Width)
                , captionBarTop
                , titleRightEdge - (int)(20 * autoScale.Width), captionBarHeight);
            // Centering uses the measured text width and never starts before 20 scaled pixels. For
            // example, at scale 1 with buttons from x=300 and text 100 wide, x=max(20,150-50)=100,
            // while left alignment uses x=6 and width 280.
            if (TitleAlignment == HorizontalAlignment.Center)
            {
                rect = new Rectangle(
                    Math.Max((int)(20 * autoScale.Width), (titleRightEdge / 2) - (measuredTitleWidth.Width / 2)),
                    captionBarTop, titleRightEdge - (int)(20 * autoScale.Width),
                    captionBarHeight);
            }
            TextRenderer.DrawText(e.Graphics, Text, TitleFont, rect, titlebarForecolor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

            // Size grip
            if (Resizable && ((SizeGripStyle == SizeGripStyle.Auto) || (SizeGripStyle == SizeGripStyle.Show)))
            {
                // The grip is six 2x2 squares set 6, 10 and 14 pixels in from the bottom-right
                // corner. Together they form a small triangle, and it is drawn only when the form
                // is resizable and SizeGripStyle is not Hide.
                using (SolidBrush brush = new SolidBrush(ColorDefinition.DisabledButtonColor))
                {
                    Size squareSize = new Size(2, 2);
                    e.Graphics.FillRectangles(brush, new Rectangle[]{
                        new Rectangle(new Point(ClientRectangle.Width - 6, ClientRectangle.Height - 6), squareSize),
                        new Rectangle(new Point(ClientRectangle.Width - 10, ClientRectangle.Height - 10), squareSize),
                        new Rectangle(new Point(ClientRectangle.Width - 10, ClientRectangle.Height - 6), squareSize),
                        new Rectangle(new Point(ClientRectangle.Width - 6, ClientRectangle.Height - 10), squareSize),
                        new Rectangle(new Point(ClientRectangle.Width - 14, ClientRectangle.Height - 6), squareSize),
                        new Rectangle(new Point(ClientRectangle.Width - 6, ClientRectangle.Height - 14), squareSize),
                    });
                }

            }

        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }
        #endregion

        #region Events

        /// <summary>
        /// IsActivated is set before base.OnActivated so that Activated handlers and the next paint
        /// already see the new state. In design mode no repaint is requested.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            IsActivated = true;
            base.OnActivated(e);
            if (DesignMode)
                return;
            
            Invalidate(false);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            IsActivated = false;
            base.OnDeactivate(e);
            Invalidate(false);
        }

        /// <summary>
        /// Brings the form to the front and activates it.
        /// </summary>
        /// <returns>True if every operation was successful, false otherwise.</returns>
        public bool FocusMe()
        {
            return Win32.SetForegroundWindow(this.Handle);
        }

        /// <summary>
        /// Recalculates the padding of the form.
        /// </summary>
        protected void RecalcPadding()
        {
            // The padding is one pixel on the left, right and bottom for the outline, with the
            // caption height on top. For example, a 30-pixel caption gives Padding(1,30,1,1).
            // OnWindowStateChanged later widens this while maximized.
            Padding = new Padding(1, CaptionBarHeight, 1, 1);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The caption text is painted by OnPaint, not by the system, so every change needs
                // a repaint.
                base.Text = value;
                Invalidate(false);
            }
        }

        /// <summary>
        /// The member is stored in each button's Tag and used as its dictionary key. Click handling
        /// and glyph updates read it back from there, and UpdateWindowButtonPosition lays the
        /// buttons out right to left in this order.
        /// </summary>
        internal enum WindowButtons
        {
            Minimize,
            Maximize,
            Close,
            Help,
        }


        /// <summary>
        /// This is set by OnActivated and OnDeactivate, and it selects the active or inactive
        /// colors while painting.
        /// </summary>
        public bool IsActivated { get; set; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }


        /// <summary>
        /// No buttons are created when ControlBox is off. Close is always added first, and
        /// Maximize, Minimize and Help follow only when their form properties are set, so the
        /// insertion order matches the right-to-left layout.
        /// </summary>
        private void InsertSystemButtons()
        {
            if (!ControlBox)
            {
                return;
            }

            AddWindowButton(WindowButtons.Close);

            if (MaximizeBox)
            {
                AddWindowButton(WindowButtons.Maximize);
            }

            if (MinimizeBox)
            {
                AddWindowButton(WindowButtons.Minimize);
            }

            if (HelpButton)
            {
                AddWindowButton(WindowButtons.Help);
            }
        }

        /// <summary>
        /// A rectangular region of the largest coordinate range replaces any shaped region on the
        /// window, so no corner is clipped. This is also how the region is reset after leaving the
        /// maximized state.
        /// </summary>
        private void RemoveRoundedCorners()
        {
            Region = new Region(System.Drawing.Rectangle.FromLTRB(
                0, 0, 32767, 32767));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // The buttons are re-laid out once the user finishes a move or resize. Their top-right
            // anchoring keeps them in place during the drag.
            UpdateWindowButtonPosition();
        }
        /// <summary>
        /// This holds the window state seen at the previous client-size change and is compared in
        /// OnClientSizeChanged to detect a state switch.
        /// </summary>
        private FormWindowState lastWindowState;
        /// <summary>
        /// The public copy records the state before the most recent change that
        /// OnWindowStateChanged handled.
        /// </summary>
        public FormWindowState LastWindowState { get; private set; }

        /// <summary>
        /// This is raised at the end of OnWindowStateChanged with the previous and current states.
        /// It is not raised while base.OnLoad runs.
        /// </summary>
        public event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;
        /// <summary>
        /// The caller passes the state before the change. When the form is maximized, it adjusts
        /// the caption, padding and region for the frame the system keeps outside the screen. When
        /// it leaves the maximized state, the saved caption height and the full region come back.
        /// </summary>
        protected void OnWindowStateChanged(FormWindowState stateBefore)
        {
            if (_SuspendWindowStateChanged)
                return;
            
            if (WindowState == FormWindowState.Maximized)
            {
                // The current caption height is saved so the restore branch can put it back.
                savedWsCaptionBarHeight = captionBarHeight;
                var padding = Padding;
                // Padding is read before this assignment because the CaptionBarHeight setter
                // rebuilds Padding through RecalcPadding. The copy still holds the old sides, and
                // its top is at least the caption height.
                CaptionBarHeight = padding.Top;
                // The minus one keeps the one-pixel outline padding already present. For example,
                // with FrameBorderWidth 8, Padding(1,30,1,1) becomes (8,30,8,8).
                padding.Left += FrameBorderWidth-1;
                padding.Right += FrameBorderWidth - 1;
                padding.Bottom += FrameBorderWidth - 1;

                Padding = padding;
                // The region cuts FrameBorderWidth pixels off every side. For example, with an
                // 8-pixel frame, only the inner rectangle inset by 8 on each side stays visible.
                Region = new Region(new Rectangle(
                    ClientRectangle.Left + FrameBorderWidth,
                    ClientRectangle.Top + FrameBorderWidth,
                    ClientRectangle.Width - (2 * FrameBorderWidth),
                    ClientRectangle.Height - (2 * FrameBorderWidth)
                ));
            } else if (stateBefore == FormWindowState.Maximized)
            {
                // Assigning the caption height rebuilds Padding to its non-maximized form through
                // RecalcPadding.
                CaptionBarHeight = savedWsCaptionBarHeight;
                RemoveRoundedCorners();
            }
            LastWindowState = stateBefore;
            InvalidateWindowButtons();

            WindowStateChanged?.Invoke(this, new WindowStateChangedEventArgs
            {
                LastWindowState = stateBefore,
                WindowState = WindowState
            });
        }

        /// <summary>
        /// A state change is detected as a resize whose WindowState differs from the one recorded
        /// last time. The record is updated afterwards, so each switch is handled once.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            if (WindowState != lastWindowState)
                OnWindowStateChanged(lastWindowState);
            lastWindowState = WindowState;
        }

        /// <summary>
        /// This is false until WndProc has measured the system frame from the first WM_NCCALCSIZE
        /// with wParam TRUE.
        /// </summary>
        private bool MarginsChecked { get; set; } = false;

        /// <summary>
        /// In design mode every message goes straight to base. Otherwise several non-client
        /// messages are handled here, and returnResult records whether the message was answered so
        /// that base is skipped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (DesignMode)
            {
                base.WndProc(ref m);
                return;
            }

            bool returnResult = false;

            if (!DesignMode)
            {
                if (m.Msg == (int)Win32.WM.WM_NCCALCSIZE)
                {
                    // When wParam is TRUE, the structure is written back unchanged and 0 is
                    // returned. This makes the client area take up the whole window rectangle, so
                    // the form paints where the system frame would otherwise be.
                    if ((int)m.WParam == (int)Win32.BOOL.TRUE)
                    {
                        var nccsp = (Win32.NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(Win32.NCCALCSIZE_PARAMS));
                        // Mono's X11 driver fills only the first rectangle, and places the client
                        // window by the frame its own handler takes off. The message goes on to base
                        // there, and the form keeps its caption height as when the message never comes.
                        if (((Rectangle)nccsp.rect1).IsEmpty)
                        {
                            base.WndProc(ref m);
                            return;
                        }
                        if (!MarginsChecked)
                        {
                            // The offsets between the first two rectangles of the structure are
                            // taken as the frame width and the caption height of the system frame.
                            int borderWidth = nccsp.rect2.Left - nccsp.rect1.Left;
                            int borderHeight = nccsp.rect2.Top - nccsp.rect1.Top;
                            SizeF originalDpi = this.GetDpi();

                            // The screen that contains the center of the first rectangle is found.
                            // If its DPI differs from the form's DPI, the measured values are
                            // scaled by originalDpi/screenDpi. For example, a form at 96 on a 144
                            // screen turns 12 into 8.
                            foreach (var screen in Screen.AllScreens)
                            {
                                if (screen.Bounds.Contains(nccsp.rect1.Left + ((nccsp.rect1.Right - nccsp.rect1.Left) / 2),
                                    nccsp.rect1.Top + ((nccsp.rect1.Bottom - nccsp.rect1.Top) / 2)))
                                {
                                    Size dpi = Win32.GetDpiForScreen(screen);
                                    if (!dpi.IsEmpty && originalDpi.Width != dpi.Width)
                                    {
                                        float resizeRatio = originalDpi.Width / dpi.Width;
                                        borderWidth = (int)(borderWidth * resizeRatio);
                                        borderHeight = (int)(borderHeight * resizeRatio);
                                    }
                                }
                            }

                            // These setters rebuild Padding and reposition the buttons. Because
                            // MarginsChecked is set afterwards, this measurement happens only once
                            // per form.
                            FrameBorderWidth = borderWidth;
                            CaptionBarHeight = borderHeight;
                        }
                        if (!returnResult)
                        {
                            Marshal.StructureToPtr(nccsp, m.LParam, false);
                            m.Result = IntPtr.Zero;
                            returnResult = true;
                        }
                        MarginsChecked = true;
                    }
                }

                // A WM_NCACTIVATE lParam of -1 tells the default handling not to repaint the
                // non-client area. The form repaints itself instead.
                if (!returnResult && m.Msg == (int)Win32.WM.WM_NCACTIVATE)
                {
                    // no-op call of User32.RedrawWindow as per
                    // https://github.com/dotnet/winforms/issues/6163#issuecomment-1223145794
                    Win32.User32.RedrawWindow(
                        m.HWnd,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        Win32.User32.RedrawWindowFlags.UPDATENOW);

                    TraceHelper.TraceVerbose("WM_NCACTIVATE Invalidate(false)");

                    Invalidate(false);
                    m.LParam = new IntPtr(-1);
                }
                if (!returnResult && 
                    m.Msg == (int)Win32.WM.WM_ACTIVATE)
                {
                    TraceHelper.TraceVerbose("WM_ACTIVATE Invalidate(false)");
                    Invalidate(false);
                }

                // The custom hit test answers the message directly, so edges, corners and the
                // caption keep their resize and drag behavior without a system frame.
                if (!returnResult && m.Msg == (int)Win32.WM.WM_NCHITTEST)
                {
                    m.Result = HitTestNCA(m.HWnd, m.WParam, m.LParam);
                    returnResult = true;
                }
                // The message is consumed and never reaches base, so the system never draws its
                // frame over the custom paint. Mono's X11 driver queues no paint of the form while
                // its non-client paint is pending (the title kept its old text): there base ends it
                // before the form is invalidated.
                if (m.Msg == (int)Win32.WM.WM_NCPAINT)
                {
                    TraceHelper.TraceVerbose("WM_NCPAINT Invalidate(false)");
                    if (Type.GetType("Mono.Runtime") != null)
                        base.WndProc(ref m);
                    Invalidate(false);
                    m.Result = new IntPtr(-1);
                    returnResult = true;
                }
                // These two message numbers are consumed with a result of 0 after a repaint is
                // requested, so base never handles them.
                if (m.Msg == 0x00AE || m.Msg == 0x00AF)
                {
                    TraceHelper.TraceVerbose("WM_NCUAHDRAWCAPTION Invalidate(false)");
                    Invalidate(false);
                    m.Result = IntPtr.Zero;
                    returnResult = true;
                } else if (m.Msg == (int)Win32.WM.WM_NCLBUTTONDOWN)
                {
                    // Both messages repaint the form and then still reach base, because
                    // returnResult stays false for them.
                    Invalidate(false);
                } else if (m.Msg == (int)Win32.WM.WM_SETTEXT)
                {
                    Invalidate(false);
                }
                if (!returnResult)
                    base.WndProc(ref m);
            }
        }

#pragma warning disable IDE0060 // Nicht verwendete Parameter entfernen
        private bool Handle_NCPAINT(ref Message m)
        {
            
            IntPtr hrgn = m.WParam;
            Win32.RECT windowRect = new Win32.RECT();
            if (hrgn == (IntPtr)1)
            {
                //Need to get the window rect and make a region out of it
                if (Win32.GetWindowRect(m.HWnd, out windowRect))
                {
                    hrgn = Win32.Gdi32.CreateRectRgn(windowRect.Left, windowRect.Top, windowRect.Right, windowRect.Bottom);
                }
            }
            else
            {
                //Need to get the hrgn to a region which identifies the entire window
                IntPtr dupRegion = Win32.Gdi32.CreateRectRgn(0, 0, 0, 0);
                if (Win32.Gdi32.CombineRgn(dupRegion, hrgn, IntPtr.Zero, Win32.Gdi32.CombineRgnStyles.RGN_COPY) > 0)
                {
                    hrgn = dupRegion;
                }
                else
                {
                    Win32.DeleteObject(dupRegion);
                }
            }
            var hdc = Win32.GetDCEx(m.HWnd, hrgn,
                (Win32.DeviceContextValues.Window | Win32.DeviceContextValues.Cache |
                Win32.DeviceContextValues.LockWindowUpdate));
            if (hdc != IntPtr.Zero)
            {
                using (Graphics gfx = System.Drawing.Graphics.FromHdc(hdc))
                {
                    OnPaintBackground(new PaintEventArgs(gfx, Rectangle.FromLTRB(windowRect.Left, windowRect.Top, windowRect.Right, windowRect.Bottom)));
                }
                Win32.ReleaseDC(m.HWnd, hdc);
            }
            //Consume the message--don't pass it to base
            m.Result = System.IntPtr.Zero;
            return true;

        }
#pragma warning restore IDE0060 // Nicht verwendete Parameter entfernen

        /// <summary>
        /// When the requested position equals RestoreBounds and the height equals the restore
        /// height plus the caption and frame, the extra size is removed. For example, restore
        /// bounds 800x600 with caption 30 and frame 8 turn a request for 638 height into 600, and
        /// width loses 16.
        /// </summary>
        protected override void
            SetBoundsCore(int x, int y, int width, int height,
                BoundsSpecified specified)
        {
            var r = RestoreBounds;
            if (r.Left == x && r.Top == y && (r.Height + CaptionBarHeight + FrameBorderWidth) == height)
            {
                height -= CaptionBarHeight + FrameBorderWidth;
                width -= 2 * FrameBorderWidth;
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// lParam holds screen coordinates, which are converted to client coordinates. The point is
        /// tested against the corner boxes first, then the edge bands, then the caption box, so
        /// corners take priority over edges and edges over the caption.
        /// </summary>
        private IntPtr HitTestNCA(IntPtr hwnd, IntPtr wparam, IntPtr lparam)
        {
            var clientPoint = PointToClient(new Point(Win32.GetXParam(lparam), Win32.GetYParam(lparam)));
            
            // The grip band is the largest of the right padding, the bottom padding and the
            // measured frame width. For example, a maximized Padding(8,30,8,8) gives 8.
            int frameBorderWidth = System.Math.Max(Padding.Right, Padding.Bottom);
                frameBorderWidth = System.Math.Max(frameBorderWidth, this.frameBorderWidth);

            // A form that is not resizable skips every resize band, so its top edge falls into the
            // caption test and only drags.
            if (Resizable)
            {
                var bottomRightRectangle = new Rectangle(ClientRectangle.Width - frameBorderWidth,
                    ClientRectangle.Height - frameBorderWidth,
                    frameBorderWidth,
                    frameBorderWidth);
                if (bottomRightRectangle.Contains(clientPoint))
                    return new IntPtr((int)Win32.HitTest.HTBOTTOMRIGHT);

                var bottomLeftRectangle = new Rectangle(
                    0,
                    ClientRectangle.Height - frameBorderWidth,
                    frameBorderWidth,
                    frameBorderWidth);
                if (bottomLeftRectangle.Contains(clientPoint))
                    return new IntPtr((int)Win32.HitTest.HTBOTTOMLEFT);

                var topRightCornerRectangle = new Rectangle(
                    ClientRectangle.Width - frameBorderWidth,
                    frameBorderWidth,
                    frameBorderWidth,
                    frameBorderWidth);
                if (topRightCornerRectangle.Contains(clientPoint))
                    return new IntPtr((int)Win32.HitTest.HTTOPRIGHT);

                var topLeftCornerRectangle = new Rectangle(
                    0,
                    frameBorderWidth,
                    frameBorderWidth,
                    frameBorderWidth);
                if (topLeftCornerRectangle.Contains(clientPoint))
                    return new IntPtr((int)Win32.HitTest.HTTOPLEFT);

                //Resize handle right
                if (clientPoint.X >= ClientRectangle.Width - frameBorderWidth)
                    return new IntPtr((int)Win32.HitTest.HTRIGHT);

                //Resize handle left
                if (clientPoint.X <= frameBorderWidth)
                    return new IntPtr((int)Win32.HitTest.HTLEFT);

                //Resize handle top
                if (clientPoint.Y <= frameBorderWidth)
                    return new IntPtr((int)Win32.HitTest.HTTOP);

                //Resize handle bottom
                if (clientPoint.Y >= ClientRectangle.Height - frameBorderWidth)
                    return new IntPtr((int)Win32.HitTest.HTBOTTOM);
            }

            // Caption area
            int captionSpacingLeft = 5;
            // The caption box is a fixed band 50 pixels high starting 5 pixels in from the top and
            // sides. Points outside it and all bands return HTCLIENT so that child controls
            // receive the mouse.
            int captionSpacingTop = 5;
            var captionRectangle = new Rectangle(captionSpacingLeft, captionSpacingTop,
                ClientRectangle.Width - (2 * captionSpacingLeft),
                50);
            if (captionRectangle.Contains(clientPoint))
                return new IntPtr((int)Win32.HitTest.HTCAPTION);

            // Default
            return new IntPtr((int)Win32.HitTest.HTCLIENT);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The whole form is repainted when Enabled changes.
            Invalidate(false);
        }

        #endregion

        #region Caption bar appearance and handling

        /// <summary>
        /// The keys are button kinds and the values are the created buttons. OnPaint, the layout
        /// method and the glyph refresh all read this map.
        /// </summary>
        private Dictionary<WindowButtons, MetroFormButton> windowButtonList = new Dictionary<WindowButtons, MetroFormButton>();

        /// <summary>
        /// A kind that is already present is ignored, so calling this twice never creates a
        /// duplicate control. The new button is registered as a child control and in the map, and
        /// the Tag carries the kind used by the click handler.
        /// </summary>
        private void AddWindowButton(WindowButtons button)
        {
            if (windowButtonList == null)
            {
                windowButtonList = new Dictionary<WindowButtons, MetroFormButton>();
            }

            if (windowButtonList.ContainsKey(button))
            {
                return;
            }

            MetroFormButton formButton = new MetroFormButton();
            formButton.ButtonType = button;

            // Each kind gets a fixed glyph character and font. Maximize starts with "1" in the
            // Normal state and "2" otherwise, matching the text set by InvalidateWindowButtons and
            // the click handler.
            switch (button)
            {
                case WindowButtons.Close:
                    formButton.Text = "r";
                    formButton.Font = new Font("Webdings", 9.25f);
                    break;
                case WindowButtons.Minimize:
                    formButton.Text = "0";
                    formButton.Font = new Font("Webdings", 9.25f);
                    break;
                case WindowButtons.Maximize:
                    if (WindowState == FormWindowState.Normal)
                    {
                        formButton.Text = "1";
                    }
                    else
                    {
                        formButton.Text = "2";
                    }

                    formButton.Font = new Font("Webdings", 9.25f);
                    break;
                case WindowButtons.Help:
                    formButton.Text = "?";
                    formButton.Font = new Font("Calibri", 9.25f);
                    break;
            }

            SizeF autoScale = this.GetAutoScaleFactor();

            formButton.Tag = button;
            // The initial 25x20 size is scaled by the form's auto-scale factor.
            // UpdateWindowButtonPosition later resizes the button to match the caption.
            formButton.Size = Size.Ceiling(new SizeF(25 * autoScale.Width, 20 * autoScale.Height));
            // Anchoring to the top and right keeps the buttons against the right edge while the
            // form is resized, until the next full layout.
            formButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            formButton.Click += WindowButton_Click;
            Controls.Add(formButton);
            windowButtonList.Add(button, formButton);
        }

        private void WindowButton_Click(object sender, EventArgs e)
        {
            if (sender is MetroFormButton button)
            {
                // The button kind is read from Tag, which AddWindowButton always sets.
                WindowButtons buttonType = (WindowButtons)button.Tag;
                switch (buttonType)
                {
                    case WindowButtons.Close:
                        Close();
                        break;
                    case WindowButtons.Minimize:
                        Win32.ShowWindow(Handle, Win32.WindowShowStyle.Minimize);
                        break;
                    case WindowButtons.Maximize:
                        if (WindowState == FormWindowState.Normal)
                        {
                            // The maximize button toggles between maximized and restored through
                            // ShowWindow. The resulting state change reaches OnWindowStateChanged
                            // through OnClientSizeChanged.
                            Win32.ShowWindow(Handle, Win32.WindowShowStyle.Maximize);
                        }
                        else
                        {
                            Win32.ShowWindow(Handle, Win32.WindowShowStyle.Restore);
                        }

                        // The glyph is refreshed from the state after ShowWindow returns.
                        button.Text = WindowState == FormWindowState.Maximized ? "2" : "1";
                        break;
                    case WindowButtons.Help:
                        HelpEventSupport.GenerateHelpEvent(this, true);
                        break;
                }
            }
        }

        /// <summary>
        /// The buttons are sized to the caption bar and laid out from the right edge in Close,
        /// Maximize, Minimize, Help order, leaving no gap for a kind that is absent.
        /// </summary>
        protected void UpdateWindowButtonPosition()
        {
            if (!ControlBox || windowButtonList == null)
            {
                return;
            }

            Dictionary<int, WindowButtons> buttonPositions = new Dictionary<int, WindowButtons>(4)
            {
                { 0, WindowButtons.Close},
                { 1, WindowButtons.Maximize},
                { 2, WindowButtons.Minimize},
                { 3, WindowButtons.Help},
            };

            int captionBarTop = WindowState == FormWindowState.Maximized ? frameBorderWidth : 1;
            // The button width is four thirds of the caption height, and its height fills the
            // caption below its top. For example, a 30-pixel caption when not maximized gives
            // 40x29 with a 42-pixel step.
            Size calculatedSize = new Size(((CaptionBarHeight * 4) / 3), CaptionBarHeight - captionBarTop);
            int buttonWidth = calculatedSize.Width + (2);
            // The first existing button takes the rightmost slot. With a client width of 800, that
            // is x=758, followed by 716, 674 and 632 for the remaining buttons present.
            Point location = new Point(ClientRectangle.Width - buttonWidth, captionBarTop);
            int buttonLeft = location.X - buttonWidth;

            MetroFormButton firstButton = null;
            // A lone button, such as Close with no other boxes enabled, is simply placed in the
            // rightmost slot.
            if (windowButtonList.Count == 1)
            {
                foreach (var singleButton in windowButtonList)
                {
                    singleButton.Value.Size = calculatedSize;
                    singleButton.Value.Location = location;
                }
            } else
            {
                foreach (var buttonPosition in buttonPositions)
                {
                    var buttonExists = windowButtonList.ContainsKey(buttonPosition.Value);
                    if (firstButton == null && buttonExists)
                    {
                        firstButton = windowButtonList[buttonPosition.Value];
                        firstButton.Size = calculatedSize;
                        firstButton.Location = location;
                    }
                    else if (firstButton != null)
                    {
                        if (buttonExists)
                        {
                            windowButtonList[buttonPosition.Value].Size = calculatedSize;
                            windowButtonList[buttonPosition.Value].Location = new Point(buttonLeft, captionBarTop);
                            buttonLeft -= buttonWidth;
                        }
                    }
                }
            }
            Invalidate(false);
        }

        /// <summary>
        /// Every invalidation of the form also refreshes the window buttons, so their glyph and
        /// colors track the form's state.
        /// </summary>
        protected override void
             OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            InvalidateWindowButtons();
        }

        /// <summary>
        /// The maximize glyph is updated from WindowState before each button is repainted, so it
        /// stays correct when the state changes by other means than its click.
        /// </summary>
        private void
            InvalidateWindowButtons()
        {
            if (windowButtonList == null)
                return;

            foreach (var windowButton in windowButtonList)
            {
                var buttonType = (WindowButtons)windowButton.Value.Tag;
                if (buttonType == WindowButtons.Maximize)
                {
                    if (WindowState == FormWindowState.Normal)
                    {
                        windowButton.Value.Text = "1";
                    }
                    else
                    {
                        windowButton.Value.Text = "2";
                    }
                }
                windowButton.Value.Invalidate();
            }
        }

        /// <summary>
        /// The last two items of the window's system menu are removed by position. If the menu is
        /// missing or empty, nothing is removed.
        /// </summary>
        private void RemoveCloseButton()
        {
            var hMenu = Win32.GetSystemMenu(this.Handle, false);
            if (hMenu == IntPtr.Zero)
                return;

            int menuItemCount = Win32.GetMenuItemCount(hMenu);
            if (menuItemCount <= 0)
                return;

            // The last item is removed first, so the index of the second-to-last item is still
            // valid for the next call.
            Win32.RemoveMenu(hMenu, (uint)menuItemCount - 1, Win32.MF_BYPOSITION | Win32.MF_REMOVE);
            Win32.RemoveMenu(hMenu, (uint)menuItemCount -2, Win32.MF_BYPOSITION | Win32.MF_REMOVE);

            Win32.DrawMenuBar(this.Handle);
        }

        #endregion

        /// <summary>
        /// This holds the caption height from before maximizing and is restored when the form
        /// leaves the maximized state.
        /// </summary>
        private int savedWsCaptionBarHeight;
        /// <summary>
        /// The text is measured with the given flags, and the size is returned at the client
        /// origin. OnPaint uses only its Width to center the title.
        /// </summary>
        private Rectangle MeasureText(Graphics g, Rectangle clientRectangle, Font font, string text, TextFormatFlags flags)
        {
            Size maxSize = new Size(int.MaxValue, int.MinValue);
            Size size = TextRenderer.MeasureText(g, text, font, maxSize, flags);
            return new Rectangle(clientRectangle.X, clientRectangle.Y, size.Width, size.Height);
        }

        // SuspendWindowStateChanged
        // This is only a workaround because WindowStateChanged is fired in base.OnLoad
        // Forms should have the opportunity to position themselfs correctly before drawing takes place
        bool _SuspendWindowStateChanged;
        private readonly bool IsWin11;
        /// <summary>
        /// These are created only when the drop shadow is enabled, and they are shown in OnLoad and
        /// released in Dispose.
        /// </summary>
        private BorderEffectWindow _BorderWindowLeft = null;
        private BorderEffectWindow _BorderWindowTop = null;
        private BorderEffectWindow _BorderWindowRight = null;
        private BorderEffectWindow _BorderWindowBottom = null;
    }
}
