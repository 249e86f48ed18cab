/*
 * Acts as a small drop-down arrow button that paints only its arrow, themed or plain, over its
 * back colour, and shows a list that DropDownWidth sizes. The list is placed below the control
 * with its right edge lined up with the control's right edge. Size, colours and font are copied
 * into the list when it is created, and later image-size and colour changes are forwarded while a
 * list exists. A hover flag kept by the mouse enter and leave handlers drives the arrow's hot
 * look. The list's VisibleChanged event is hooked while it is attached so ComboClosed fires when
 * it hides, and a typed character jumps to the first item whose caption starts with it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
    /// <summary>
    /// Summary description for EditPanelComboBox.
    /// </summary>
    internal partial class EditPanelComboBox : UIElements.TypeDescriptionComboBoxFlat2
    {
        /// <summary>
        /// True while the pointer is over the control; OnPaint passes it to the arrow renderer.
        /// </summary>
        private bool _hover;

        public int DropDownWidth
        {
            get => _dropDownWidth;
            set => _dropDownWidth = value;
        }

        /// <summary>
        /// This is null when no drop-down exists or it is of another type, so every forwarding
        /// setter checks it first.
        /// </summary>
        private EditPanelComboBoxDropDownList EditPanelComboBoxDropDownList => DropDownControl as EditPanelComboBoxDropDownList;

        public Size DropDownImageSize
        {
            get => _dropDownImageSize;
            set
            {
                _dropDownImageSize = value;
                // With no list yet, the new size is only stored and CreateIDropDownControl applies
                // it later.
                if (EditPanelComboBoxDropDownList != null)
                {
                    EditPanelComboBoxDropDownList.DropDownImageSize = DropDownImageSize;
                }
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (EditPanelComboBoxDropDownList != null)
            {
                EditPanelComboBoxDropDownList.BackColor = BackColor;
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (EditPanelComboBoxDropDownList != null)
            {
                EditPanelComboBoxDropDownList.ForeColor = ForeColor;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The flag is set before Invalidate so the repaint sees the new hover state.
            _hover = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override IDropDownControl CreateIDropDownControl()
        {
            // The new list is seeded with the current image size, colours and font, because later
            // changes reach it only through the setters and overrides above.
            EditPanelComboBoxDropDownList o = new EditPanelComboBoxDropDownList();
            o.DropDownImageSize = DropDownImageSize;
            o.BackColor = BackColor;
            o.ForeColor = ForeColor;
            o.Font = Font;
            return o;
        }

        protected override void AttachDropDownControl()
        {
            base.AttachDropDownControl();
            // The subscription happens after the base attach and only when a drop-down exists;
            // DetachDropDownControl removes it before the base detach, so the handler leaves the
            // same instance it was added to.
            if (DropDownControl != null)
            {
                DropDownControl.VisibleChanged += Epddl_VisibleChanged;
            }
        }

        protected override void DetachDropDownControl()
        {
            if (DropDownControl != null)
            {
                DropDownControl.VisibleChanged -= Epddl_VisibleChanged;
            }

            base.DetachDropDownControl();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Width and height are replaced with the system scroll-bar arrow sizes, so the control
            // asks to be arrow-button sized whatever proposedSize is.
            Size sz = base.GetPreferredSize(proposedSize);
            sz.Width = SystemInformation.HorizontalScrollBarArrowWidth;
            sz.Height = SystemInformation.VerticalScrollBarArrowHeight;
            return sz;
        }

        protected override int GetDropDownWidth(Control ctl, int preferredWidth)
        {
            // Both the control and the preferred width passed in are ignored.
            return DropDownWidth;
        }

        protected override Point GetDropDownLocation(Control ctl)
        {
            // With Width 20 and DropDownWidth 200, x is -180, so the list's right edge lines up
            // with the control's; y = Height puts its top at the control's bottom.
            int x = Width - DropDownWidth;
            return new Point(x, Height);
        }

        public enum ArrowDisplayStyles { Normal, Slight }

        public ArrowDisplayStyles ArrowDisplayStyle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole client area is filled first because only the arrow is drawn on top of it.
            using (var b = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(b, ClientRectangle);

            Rectangle bounds = ClientRectangle;

            System.UIElementsExtensionMethods.ComboBoxState state = StateEx;
            // The dropped-down flag comes from the DroppedDown bit of StateEx; only the themed
            // renderer also receives the fore and back colours.
            if (UseTheming)
                DropDownArrowRenderer.RenderDropDownArrowThemed(e.Graphics, bounds, _hover,
                    ((state & System.UIElementsExtensionMethods.ComboBoxState.DroppedDown) == System.UIElementsExtensionMethods.ComboBoxState.DroppedDown),
                    Enabled, ArrowDisplayStyle == ArrowDisplayStyles.Slight, ForeColor, BackColor);
            else
                DropDownArrowRenderer.RenderDropDownArrow(e.Graphics, bounds, _hover,
                    ((state & System.UIElementsExtensionMethods.ComboBoxState.DroppedDown) == System.UIElementsExtensionMethods.ComboBoxState.DroppedDown),
                    Enabled ,ArrowDisplayStyle == ArrowDisplayStyles.Slight);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Type-to-select works only when the data source can be enumerated.
            if (!(DataSource is System.Collections.IEnumerable box)) return;

            // The match below is case-sensitive, so typing 'b' does not select an item captioned
            // "Blue".
            string s = e.KeyChar.ToString() ?? "";

            // The first match in data-source order wins, and items that yield no type description
            // are skipped.
            foreach (object o in box)
            {
                TypeDescription td = Descriptor.GetTypeDescription(o, null, default, false);
                if (td != null && td.Caption.StartsWith(s))
                {
                    SelectedItem = o;
                    return;
                }
            }
        }

        public event EventHandler ComboClosed;

        /// <summary>
        /// Only a hide raises ComboClosed; a missing drop-down counts as hidden, and showing the
        /// list raises nothing.
        /// </summary>
        private void Epddl_VisibleChanged(object sender, EventArgs e)
        {
            if (!(DropDownControl?.Visible ?? false) && ComboClosed != null)
            {
                ComboClosed(this, EventArgs.Empty);
            }
        }
    }
}
