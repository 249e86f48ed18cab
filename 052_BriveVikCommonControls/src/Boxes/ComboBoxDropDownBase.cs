/*
 * Draws itself as a combo box through ComboBoxRendererPlus and shows a control built by a subclass
 * in a ToolStripDropDown popup. A left click calls ShowDropDown, which builds a fresh control with
 * CreateDropDownControl, wraps it in a ToolStripControlHost, sizes the host and shows the popup.
 * The popup's Opening, Opened and Closed handlers theme the control, move focus into it, raise
 * this class's events, and finally dispose the host and control. The color scheme last received by
 * the static ApplyTheme is kept per instance and applied again to each new popup control. The
 * control's height is held to the combo box height for its font.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using BriveVik.Common.Design;
using BriveVik.Common.Logging;
using static BriveVik.Common.Resources;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.GDI;
using BriveVik.GDI.Interop;
using BriveVik.Theming.Winforms;
using BriveVik.Theming.Winforms.FlatStyleSupport;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.Boxes
{
	using Point = System.Drawing.Point;
	using Size = System.Drawing.Size;
	using SizeF = System.Drawing.SizeF;
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    public partial class ComboBoxDropDownBase : UserControl, IFlatAppearanceSupport
    {
        /// <summary>
        /// Registers ApplyTheme as the custom theming routine for this type, once per process.
        /// </summary>
        static ComboBoxDropDownBase()
        {
            AmbientColorTheming.SetCustomTheming(typeof(ComboBoxDropDownBase), ApplyTheme, false, true);
        }

        /// <summary>
        /// Keeps its own copy of the arguments so that drop-downs created later can be themed with
        /// them; a null argument clears the copy, so later drop-downs get no scheme. An open
        /// drop-down control is themed at once, with e passed on as given.
        /// </summary>
        private static void ApplyTheme(System.Windows.Forms.Control c, ApplyColorSchemeArgs e)
        {
            var comboDrop = c as ComboBoxDropDownBase;
            if (comboDrop == null)
            {
                return;
            }

            if (e == null)
            {
                comboDrop._lastThemingArgs = null;
            }
            else
            {
                comboDrop._lastThemingArgs = new ApplyColorSchemeArgs(e.Dpi, e.ScaleFactor, e.ColorScheme)
                {
                    ApplyColors = e.ApplyColors,
                    ApplyFlatStyle = e.ApplyFlatStyle
                };
            }

            if (comboDrop.DropDownControl != null)
            {
                BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(comboDrop.DropDownControl, e);
            }
        }

        /// <summary>
        /// Every member that touches m_DropDown, including DefaultDropDownDirection, the
        /// DropDownControl setter and Dispose, needs this to have run first.
        /// </summary>
        private void InitializeDropDown()
        {
            m_DropDown = new ToolStripDropDown();
            m_DropDown.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
            m_DropDown.Opening += new System.ComponentModel.CancelEventHandler(m_DropDown_Opening);
            m_DropDown.Opened += new EventHandler(m_DropDown_Opened);
            m_DropDown.Closed += new ToolStripDropDownClosedEventHandler(m_DropDown_Closed);
        }

        /// <summary>
        /// If scaling makes the control taller than the font's combo box height, the height is cut
        /// back to it; a shorter height is left as it is here.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            Size preferredSize = GetPreferredSize(Size);
            if (Height > preferredSize.Height)
            {
                Size = new Size(Size.Width, preferredSize.Height);
            }
        }

        /// <summary>
        /// Keeps the base width and swaps in the combo box height for the current font.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            int comboboxHeight = ComboBoxRendererPlus.GetComboboxHeight(Font);
            size = new Size(size.Width, comboboxHeight);
            return size;
        }

        /// <summary>
        /// Any requested height is discarded, so setting Height, Size or Bounds always ends at the
        /// font's combo box height. For example, the 191 x 29 size in InitializeComponent keeps its
        /// width of 191 but takes the computed height.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            height = ComboBoxRendererPlus.GetComboboxHeight(Font);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// The stub is created on first access, and OnPaint reads this on every paint.
        /// </summary>
        public IFlatAppearance FlatAppearance
        {
            get
            {
                if (_flatAppearance == null)
                {
                    _flatAppearance = new FlatAppearanceStub();
                }

                return _flatAppearance;
            }
        }

        [Browsable(true)]
        public ToolStripDropDownDirection DefaultDropDownDirection
        {
            get
            {
                return m_DropDown.DefaultDropDownDirection;
            }
            set
            {
                m_DropDown.DefaultDropDownDirection = value;
            }
        }

        public event EventHandler DropDownOpened;
        public event EventHandler DropDownClosed;
        public event CancelEventHandler DropDownOpening;

        /// <summary>
        /// DroppedDown is cleared and a repaint is queued before subscribers run, and
        /// DetachDropDownControl comes after them, so DropDownClosed handlers can still reach
        /// DropDownControl. The timestamp taken last lets OnMouseClick ignore the click that closed
        /// the popup.
        /// </summary>
        private void m_DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            DroppedDown = false;
            Invalidate();
            if (DropDownClosed != null)
            {
                DropDownClosed(this, e);
            }

            DetachDropDownControl();
            m_LastCloseTime = Environment.TickCount;
        }

        /// <summary>
        /// Theming is applied before subscribers run; a subscriber that sets e.Cancel stops the
        /// popup from showing.
        /// </summary>
        private void m_DropDown_Opening(object sender, CancelEventArgs e)
        {
            m_LastCloseTime = Environment.TickCount;
            AttachDropDownControl();
            if (DropDownOpening != null)
            {
                DropDownOpening(this, e);
            }
        }

        /// <summary>
        /// Focus moves into the popup control only after DropDownOpened subscribers have run.
        /// </summary>
        private void m_DropDown_Opened(object sender, EventArgs e)
        {
            DroppedDown = true;
            Invalidate();
            if (DropDownOpened != null)
            {
                DropDownOpened(this, e);
            }
            DropDownControl.Focus();
        }

        /// <summary>
        /// The popup content comes from subclasses; this base version asserts and returns an empty
        /// Panel.
        /// </summary>
        protected virtual Control CreateDropDownControl()
        {
            TraceHelper.Assert("Sollte überschrieben werden!", true);
            return new Panel();
        }

        /// <summary>
        /// Hook called after the new control is installed and before it is sized, with the owner's
        /// width.
        /// </summary>
        protected virtual void InitDropDownControl(int parentWidth)
        {
        }

        private bool ShouldSerializeDropDownControl
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Assigning the same instance does nothing. Any other value empties the popup's items. A
        /// non-null control gets a new host with AutoSize off, so the host keeps the size
        /// ShowDropDown gives it. Assigning null leaves ControlHost on the old host;
        /// DetachDropDownControl clears it right after.
        /// </summary>
        public Control DropDownControl
        {
            get
            {
                return _DropDownControl;
            }
            set
            {
                if (_DropDownControl == value)
                {
                    return;
                }

                _DropDownControl = value;
                m_DropDown.Items.Clear();
                if (_DropDownControl != null)
                {
                    ControlHost = new ToolStripControlHost(DropDownControl);
                    ControlHost.AutoSize = false;
                    m_DropDown.Items.Add(ControlHost);
                }

                OnDropDownControlChanged();
            }
        }

        protected void OnDropDownControlChanged()
        {
        }

        /// <summary>
        /// Opens below this control. The control passed to GetDropDownLocation is the one installed
        /// before the new one is created, which is null unless one was assigned from outside; the
        /// base location ignores it.
        /// </summary>
        public void ShowDropDown()
        {
            Point p = GetDropDownLocation(DropDownControl);
            ShowDropDown(this, p, Width, true);
        }

        protected virtual Size GetDropDownSize()
        {
            return DropDownControl.Size;
        }

        /// <summary>
        /// A new control is created on each call. The host is sized before Show so the popup opens
        /// at that size, then the size is read again after Show and applied once more, so a size
        /// the control settles on once shown also reaches the host. dropDownLocation is relative to
        /// parent.
        /// </summary>
        public void ShowDropDown(Control parent, Point dropDownLocation, int parentWidth, bool focus)
        {
            DropDownControl = CreateDropDownControl();
            InitDropDownControl(parentWidth);
            Size s = GetDropDownSize();
            ControlHost.Width = s.Width;
            ControlHost.Height = s.Height;
            m_DropDown.Show(parent, dropDownLocation);
            s = GetDropDownSize();
            ControlHost.Width = s.Width;
            ControlHost.Height = s.Height;

            if (focus)
            {
                DropDownControl.Focus();
            }
        }

        public void HideDropDown()
        {
            m_DropDown.Hide();
        }

        /// <summary>
        /// The popup's back color is set to match the control's, and the cached scheme is applied
        /// to each newly created control.
        /// </summary>
        protected virtual void AttachDropDownControl()
        {
            m_DropDown.BackColor = DropDownControl.BackColor;
            if (_lastThemingArgs != null)
            {
                BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(DropDownControl, _lastThemingArgs);
            }
        }

        /// <summary>
        /// Both references are read before they are cleared. Setting DropDownControl to null
        /// removes the host from the popup before the host and the control are disposed. Any
        /// control assigned from outside is disposed here as well.
        /// </summary>
        protected virtual void DetachDropDownControl()
        {
            var oldHost = ControlHost;
            Control oldControl = DropDownControl;
            DropDownControl = null;
            ControlHost = null;
            if (oldHost != null)
            {
                oldHost.Dispose();
            }

            if (oldControl != null)
            {
                oldControl.Dispose();
            }
        }

        /// <summary>
        /// Later checks override earlier ones, giving the order Disabled, Pushed, Focused, Hot,
        /// none. A control that is enabled, hovered and focused but not dropped down yields
        /// Focused.
        /// </summary>
        protected UIElementItemStates StateEx
        {
            get
            {
                UIElementItemStates state = 0;
                if (MouseOverControl) state = UIElementItemStates.Hot;
                if (Focused) state = UIElementItemStates.Focused;
                if (DroppedDown) state = UIElementItemStates.Pushed;
                if (!Enabled) state = UIElementItemStates.Disabled;
                return state;
            }
        }

        protected virtual void PaintContent(DrawComboContentArgs e)
        {
        }

        /// <summary>
        /// The renderer draws the frame and button and calls PaintContent for the inner area;
        /// exceptions are swallowed only at design time.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                ComboBoxRendererPlus.DrawCombobox(e.Graphics, ClientRectangle, DropDownStyle, StateEx
                                                 , new ComboBoxRendererPlus.DrawComboboxContentDelegate(PaintContent)
                                                 , FlatStyle, FlatAppearance);
            }
            catch
            {
                if (!DesignTimeExtensions.IsInDesignMode())
                {
                    throw;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Size = new Size(Width, UIElementsExtensionMethods.DefaultComboBoxHeight);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            MouseOverControl = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            MouseOverControl = false;
            Invalidate();
        }

        /// <summary>
        /// Ignores clicks that are not left clicks, clicks on a disabled control, and clicks within
        /// 100 ms of the last open or close timestamp. A value of 0 means the popup has never
        /// opened. If the popup closed at tick 5000, a click at 5080 gives 5000 &gt; 4980 and is
        /// ignored, while a click at 5150 goes ahead.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (!Enabled)
            {
                return;
            }

            if (m_LastCloseTime != 0
                && m_LastCloseTime > Environment.TickCount - 100)
            {
                return;
            }

            // A DropDownList opens on a click anywhere strictly inside the client area; the other
            // styles open only on the rightmost 15 pixels. At a width of 191, X must lie between
            // 176 and 191, both excluded.
            if (DropDownStyle == ComboBoxStyle.DropDownList)
            {
                if (e.X > ClientRectangle.Left)
                {
                    if (e.X < ClientRectangle.Left + ClientRectangle.Width)
                    {
                        if (e.Y > ClientRectangle.Top)
                        {
                            if (e.Y < ClientRectangle.Top + ClientRectangle.Height)
                            {
                                ShowDropDown();
                            }
                        }
                    }
                }
            }
            else
            {
                if (e.X > ClientRectangle.Left + ClientRectangle.Width - 15)
                {
                    if (e.X < ClientRectangle.Left + ClientRectangle.Width)
                    {
                        if (e.Y > ClientRectangle.Top)
                        {
                            if (e.Y < ClientRectangle.Top + ClientRectangle.Height)
                            {
                                ShowDropDown();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These focus handlers repaint because StateEx depends on Focused.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// With AutosizeDropDownWidth set, the control's preferred width for a 100-pixel-high
        /// proposal is used; otherwise the given width is returned unchanged.
        /// </summary>
        protected virtual int GetDropDownWidth(Control ctl, int preferredWidth)
        {
            if (AutosizeDropDownWidth)
            {
                return ctl.GetPreferredSize(new Size(preferredWidth, 100)).Width;
            }

            return preferredWidth;
        }

        /// <summary>
        /// This is the bottom-left corner in this control's own coordinates, so the popup opens
        /// directly below it.
        /// </summary>
        protected virtual Point GetDropDownLocation(Control ctl)
        {
            return new Point(0, Height);
        }

        /// <summary>
        /// Event subscribers are released on every call; the popup and the tooltip are disposed
        /// only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DropDownClosed = null;
            DropDownOpened = null;
            DropDownOpening = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                m_DropDown.Dispose();
                if (_ToolTip != null)
                {
                    _ToolTip.Dispose();
                    _ToolTip = null;
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Combobox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "ComboBoxDropDown";
            this.Size = new System.Drawing.Size(191, 29);
            this.ResumeLayout(false);
        }
    }
}
