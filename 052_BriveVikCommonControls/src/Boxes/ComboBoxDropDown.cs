/*
 * Hosts a pluggable drop-down control inside a ToolStripDropDown and paints a combo-box face for
 * the current selection. ShowDropDown builds a fresh drop-down control, copies Descriptor,
 * DataSource and SelectedItem into it, sizes its host and shows it under the control. While it is
 * open, its SelectedItemChanged is relayed into SelectedItem and its Closed event hides the
 * drop-down. On close the control is detached, its data is cleared and the host is dropped, so
 * each opening starts from a new instance. The control's height always follows the font-based
 * combo-box height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using Size = System.Drawing.Size;

using BriveVik.Drawing.Winforms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// A combobox like control with dropdown stype
    /// </summary>
    public partial class ComboBoxDropDown
        : UserControl
        , BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearanceSupport
    {
        private void InitializeDropDown()
        {
            m_DropDown = new ToolStripDropDown();
            m_DropDown.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
            m_DropDown.Opening += m_DropDown_Opening;
            m_DropDown.Opened += m_DropDown_Opened;
            m_DropDown.Closed += m_DropDown_Closed;
        }

        /// <summary>
        /// After scaling, the height is shrunk back to the font-based preferred height if scaling
        /// made it taller.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            Size prefSize = GetPreferredSize(this.Size);
            if(Height > prefSize.Height)
                this.Size = new Size(this.Size.Width, prefSize.Height);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Only the height is overridden; the width comes from the base calculation.
            Size proposed = base.GetPreferredSize(proposedSize);
            int height = ComboBoxRendererPlus.GetComboboxHeight(this.Font);
            proposed = new Size(proposed.Width, height);
            return proposed;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The requested height is ignored, so any bounds change snaps the height to the
            // font-based combo-box height.
            height = ComboBoxRendererPlus.GetComboboxHeight(this.Font);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearance FlatAppearance
        {
            // Created lazily on first access, so callers always receive a non-null appearance.
            get
            {
                if(_flatAppearance == null)
                {
                    _flatAppearance = new BriveVik.Theming.Winforms.FlatStyleSupport.FlatAppearanceStub();
                }
                return _flatAppearance;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object SelectedItem
        {
            get => m_SelectedItem;
            // Raises SelectedItemChanged on every assignment, even when the value is the same.
            set
            {
                m_SelectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public event EventHandler SelectedItemChanged;


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(true)]
        public IDropDownControl DropDownControl
        {
            get => m_DropDownControl;
            // Replacing the control clears the drop-down items and disposes the old host before
            // wrapping the new control in a fresh ToolStripControlHost. Assigning null leaves the
            // drop-down empty. The value must also be a Control because of the cast.
            set
            {
                if(m_DropDownControl == value)
                    return;
                m_DropDownControl = value;
                m_DropDown.Items.Clear();
                ControlHost?.Dispose();
                ControlHost = null;
                if(m_DropDownControl != null)
                {
                    ControlHost = new ToolStripControlHost((Control) this.DropDownControl);
                    // AutoSize is turned off so that ShowDropDown's explicit Width and Height
                    // decide the host size.
                    ControlHost.AutoSize = false;

                    m_DropDown.Items.Add(ControlHost);
                }
            }
        }

        [Browsable(true)]
        public ToolStripDropDownDirection DefaultDropDownDirection
        {
            get => m_DropDown.DefaultDropDownDirection;
            set => m_DropDown.DefaultDropDownDirection = value;
        }

        protected virtual DropDownControl CreateDropDownControl()
        {
            DropDownControl ctl = new DropDownControl();
            return ctl;
        }

        public event EventHandler DropDownOpened;
        public event EventHandler DropDownClosed;
        public event CancelEventHandler DropDownOpening;

        private void m_DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // DroppedDown is reset and the face repainted before subscribers and detaching run.
            // The close time is recorded last, so MouseClick can ignore the click that closed the
            // drop-down.
            DroppedDown = false;
            Invalidate();
            DropDownClosed?.Invoke(this, e);
            DetachDropDownControl();
            m_LastCloseTime = System.Environment.TickCount;
        }

        private void m_DropDown_Opening(object sender, CancelEventArgs e)
        {
            // Also stamped at opening, so clicks within 100 ms of an opening start are ignored
            // too. Attaching happens before DropDownOpening is raised, so subscribers see a
            // control already loaded with data.
            m_LastCloseTime = System.Environment.TickCount;
            AttachDropDownControl();
            DropDownOpening?.Invoke(this, e);
        }


        private void m_DropDown_Opened(object sender, EventArgs e)
        {
            DroppedDown = true;
            Invalidate();
            DropDownOpened?.Invoke(this, e);
        }

        /// <summary>
        /// A new control is created on every call. Its data and preferred width are set before
        /// PrepareShow. The host size is applied before Show so the drop-down is laid out at that
        /// size. It is applied again after Show, because the Opening handler has re-attached and
        /// reloaded the control in the meantime.
        /// </summary>
        public void ShowDropDown()
        {
            this.DropDownControl = CreateDropDownControl();
            this.DropDownControl.Descriptor = Descriptor;
            this.DropDownControl.DataSource = DataSource;
            this.DropDownControl.SelectedItem = SelectedItem;
            this.DropDownControl.PreferedWidth = GetDropDownWidth(this.DropDownControl, this.Width);
            this.DropDownControl.PrepareShow();

            ControlHost.Width = this.DropDownControl.DropDownWidth;
            ControlHost.Height = this.DropDownControl.DropDownHeight;

            m_DropDown.Show(this, 0, this.Height);

            ControlHost.Width = this.DropDownControl.DropDownWidth;
            ControlHost.Height = this.DropDownControl.DropDownHeight;

            ((Control) this.DropDownControl).Focus();
        }

        public void HideDropDown()
        {
            m_DropDown.Hide();
        }

        /// <summary>
        /// Subscriptions added here must match those removed in DetachDropDownControl, or handlers
        /// would pile up across openings.
        /// </summary>
        protected virtual void AttachDropDownControl()
        {
            IDropDownControl ctl = this.DropDownControl;
            if(ctl == null)
                return;

            ctl.SelectedItemChanged += ctl_SelectedItemChanged;
            ctl.Closed += ctl_Closed;

            ctl.Descriptor = Descriptor;
            ctl.DataSource = DataSource;
            ctl.SelectedItem = SelectedItem;
        }

        /// <summary>
        /// Assigning null to DropDownControl at the end runs the property setter, which clears the
        /// drop-down items and disposes the host.
        /// </summary>
        protected virtual void DetachDropDownControl()
        {
            IDropDownControl ctl = this.DropDownControl;
            if(ctl == null)
                return;

            ctl.SelectedItemChanged -= ctl_SelectedItemChanged;
            ctl.Closed -= ctl_Closed;

            ctl.DataSource = null;
            ctl.SelectedItem = null;
            ctl.Descriptor = null;

            this.DropDownControl = null;
        }

        private void ctl_SelectedItemChanged(object sender, EventArgs e)
        {
            this.SelectedItem = this.DropDownControl.SelectedItem;
        }

        private void ctl_Closed(object sender, EventArgs e)
        {
            HideDropDown();
        }

        private void ComboBoxDropDown_Paint(object sender, PaintEventArgs e)
        {
            // State precedence follows the assignment order below: Disabled overrides DroppedDown,
            // which overrides Focused, which overrides Normal.
            try
            {
                TypeDescription txt = Descriptor.GetTypeDescription(this.SelectedItem);
                // A value of -1 or lower keeps the description's own SkipCategoriesHint.
                if(OverrideLabelSkipCategories > -1)
                    txt.SkipCategoriesHint = OverrideLabelSkipCategories;

                UIElementsExtensionMethods.ComboBoxState state = UIElementsExtensionMethods.ComboBoxState.Normal;
                if(this.Focused)
                    state = UIElementsExtensionMethods.ComboBoxState.Focused;

                if(this.DroppedDown)
                    state = UIElementsExtensionMethods.ComboBoxState.DroppedDown;

                if(!this.Enabled)
                    state = UIElementsExtensionMethods.ComboBoxState.Disabled;

                BriveVik.Drawing.IGraphics g = e.Graphics.FromGDI();
                BriveVik.Drawing.Rectangle bounds = this.ClientRectangle.FromGDI();

                txt.DrawCombobox(g, bounds, DropDownStyle, state, FlatStyle, FlatAppearance);

                // The full caption is shown as a tooltip only when the face is Normal or Focused,
                // ShowToolTip is set and the text does not fit the bounds. Otherwise any existing
                // tooltip is cleared.
                if((state == UIElementsExtensionMethods.ComboBoxState.Normal
                    || state == UIElementsExtensionMethods.ComboBoxState.Focused)
                    && ShowToolTip && (!txt.FitsBounds(g, this.Font.FromGDI(), bounds)))
                {
                    if(_ToolTip == null)
                        _ToolTip = new ToolTip();
                    _ToolTip.SetToolTip(this, txt.FullCaption);
                }
                else
                {
                    if(_ToolTip != null)
                        _ToolTip.SetToolTip(this, null);
                }
            }
            catch
            {
                // Drawing errors are swallowed only in the designer. At run time they are
                // rethrown.
                if(!this.DesignMode)
                    throw;
            }
        }

        private void ComboBoxDropDown_Resize(object sender, EventArgs e)
        {
            this.Size = new Size(Width, UIElementsExtensionMethods.DefaultComboBoxHeight);
        }

        private void ComboBoxDropDown_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button != MouseButtons.Left || !Enabled)
                return;

            // Ignores clicks within 100 ms after the last open or close, so the click that
            // dismisses the drop-down does not immediately reopen it.
            if((m_LastCloseTime != 0) && (m_LastCloseTime > System.Environment.TickCount - 100))
                return;

            // In DropDownList style any click strictly inside the client area opens the list. In
            // the other styles only the rightmost 15 pixels do. For example, a width of 191
            // accepts only X values from 177 to 190.
            if(DropDownStyle == ComboBoxStyle.DropDownList)
            {
                if(e.X > this.ClientRectangle.Left)
                {
                    if(e.X < this.ClientRectangle.Left + this.ClientRectangle.Width)
                    {
                        if(e.Y > this.ClientRectangle.Top)
                        {
                            if(e.Y < this.ClientRectangle.Top + this.ClientRectangle.Height)
                            {
                                ShowDropDown();
                            }
                        }
                    }
                }
            }
            else
            {
                if(e.X > this.ClientRectangle.Left + this.ClientRectangle.Width - 15)
                {
                    if(e.X < this.ClientRectangle.Left + this.ClientRectangle.Width)
                    {
                        if(e.Y > this.ClientRectangle.Top)
                        {
                            if(e.Y < this.ClientRectangle.Top + this.ClientRectangle.Height)
                            {
                                ShowDropDown();
                            }
                        }
                    }
                }
            }
        }

        private void ComboBoxDropDown_Enter(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void ComboBoxDropDown_Leave(object sender, EventArgs e)
        {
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
        /// With AutosizeDropDownWidth set, the drop-down control computes its own width from the
        /// control width. Otherwise it matches the control width exactly.
        /// </summary>
        private int GetDropDownWidth(IDropDownControl ctl, int preferredWidth)
        {
            if(AutosizeDropDownWidth)
                return ctl.CalcPreferredWidth(preferredWidth);
            return preferredWidth;
        }

        protected override void Dispose(bool disposing)
        {
            // Event subscribers are cleared first, so no handlers fire during teardown.
            SelectedItemChanged = null;
            DropDownClosed = null;
            DropDownOpened = null;
            DropDownOpening = null;

            if(disposing && components != null)
                components.Dispose();

            if(disposing)
            {
                m_DropDown.Dispose();
                if(_ToolTip != null)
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
            // ComboBoxDropDown
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "ComboBoxDropDown";
            this.Size = new System.Drawing.Size(191, 29);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ComboBoxDropDown_Paint);
            this.Enter += new System.EventHandler(this.ComboBoxDropDown_Enter);
            this.Leave += new System.EventHandler(this.ComboBoxDropDown_Leave);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ComboBoxDropDown_MouseClick);
            this.Resize += new System.EventHandler(this.ComboBoxDropDown_Resize);
            this.ResumeLayout(false);

        }
    }

}
