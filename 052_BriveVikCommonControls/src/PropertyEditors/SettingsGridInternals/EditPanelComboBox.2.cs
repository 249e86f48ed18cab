/*
 * An arrow-only combo box for the settings grid's edit panel. It paints its background and a
 * drop-down arrow, themed or plain, and opens an EditPanelComboBoxDropDownList of fixed width
 * whose right edge lines up with its own. Image size and colors are copied into the list when it
 * is created and pushed to it when they change later. ComboClosed fires when the list is hidden,
 * and typing a character selects a matching item.
 */
namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals;

using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.UIElements;
using BriveVik.GDI;

using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class EditPanelComboBox : TypeDescriptionComboBoxFlat2
{
    public int DropDownWidth
    {
        get => _dropDownWidth;
        set
        {
            // Stored only; an open list keeps its width until GetDropDownWidth is next consulted.
            _dropDownWidth = value;
        }
    }

    private EditPanelComboBoxDropDownList? EditPanelComboBoxDropDownList
    {
        // Null until the base class creates the drop-down, or when the drop-down is of another
        // type.
        get
        {
            return DropDownControl as EditPanelComboBoxDropDownList;
        }
    }

    public Size DropDownImageSize
    {
        get => _dropDownImageSize;
        set
        {
            _dropDownImageSize = value;
            // The size is also copied in CreateIDropDownControl, so a list created later picks it
            // up as well.
            if (EditPanelComboBoxDropDownList is not null)
            {
                EditPanelComboBoxDropDownList.DropDownImageSize = DropDownImageSize;
            }
        }
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
        base.OnBackColorChanged(e);
        if (EditPanelComboBoxDropDownList is not null)
        {
            EditPanelComboBoxDropDownList.BackColor = BackColor;
        }
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
        base.OnForeColorChanged(e);
        if (EditPanelComboBoxDropDownList is not null)
        {
            EditPanelComboBoxDropDownList.ForeColor = ForeColor;
        }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        // The hover flag is set before repainting so that OnPaint draws the hot arrow.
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

    protected override Boxes.IDropDownControl CreateIDropDownControl()
    {
        // The new list starts with the current image size, colors and font. Later color changes
        // are forwarded by the overrides above, but font changes are not.
        var epddl = new EditPanelComboBoxDropDownList
        {
            DropDownImageSize = DropDownImageSize,
            BackColor = BackColor,
            ForeColor = ForeColor,
            Font = Font
        };

        return epddl;
    }

    protected override void AttachDropDownControl()
    {
        base.AttachDropDownControl();
        if (DropDownControl != null)
        {
            // This subscription is paired with the unsubscription in DetachDropDownControl, so
            // replacing the drop-down leaves no stale handler.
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

    public event EventHandler? ComboClosed;

    private void Epddl_VisibleChanged(object? sender, EventArgs e)
    {
        // Raised whenever the list is not visible; a null drop-down also counts as closed.
        if (DropDownControl?.Visible != true && ComboClosed != null)
        {
            ComboClosed(this, EventArgs.Empty);
        }
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        var result = base.GetPreferredSize(proposedSize);
        // The base size is discarded and replaced by the system scroll-bar arrow width and height,
        // so the control sizes itself like a single arrow button.
        result.Width = SystemInformation.HorizontalScrollBarArrowWidth;
        result.Height = SystemInformation.VerticalScrollBarArrowHeight;
        return result;
    }

    protected override int GetDropDownWidth(Control? ctl, int preferredWidth)
    {
        return DropDownWidth;
    }

    protected override Point GetDropDownLocation(Control? ctl)
    {
        // Places the list just below the control with the right edges aligned. Example: Width 20
        // and DropDownWidth 200 give x = -180.
        var x = Width - DropDownWidth;
        return new Point(x, this.Height);
    }

    public ArrowDisplayStyles ArrowDisplayStyle { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
        using (var brush = new SolidBrush(this.BackColor))
        {
            e.Graphics.FillRectangle(brush, this.ClientRectangle);
        }

        var r = this.ClientRectangle;

        var s = StateEx;

        if (UseTheming)
        {
            // The arrow is drawn as pressed when the Selected flag in StateEx is set, and in the
            // slight style when ArrowDisplayStyle is Slight; the themed path also receives the
            // fore and back colors.
            DropDownArrowRenderer.RenderDropDownArrowThemed(e.Graphics, r, _hover, ((UIElementItemStates)s & UIElementItemStates.Selected) == UIElementItemStates.Selected, this.Enabled, ArrowDisplayStyle == ArrowDisplayStyles.Slight, this.ForeColor, this.BackColor);
        }
        else
        {
            DropDownArrowRenderer.RenderDropDownArrow(e.Graphics, r, _hover, ((UIElementItemStates)s & UIElementItemStates.Selected) == UIElementItemStates.Selected, this.Enabled, ArrowDisplayStyle == ArrowDisplayStyles.Slight);
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);

        // Typing selects nothing unless DataSource can be enumerated.
        if (DataSource is not System.Collections.IEnumerable lb)
        {
            return;
        }

        // Matches the first item whose caption starts with the typed character, compared with the
        // current culture and case-sensitively.
        var k = e.KeyChar.ToString() ?? "";

        foreach (var item in lb)
        {
            // Items without a type description are skipped; the first match wins and the search
            // stops.
            var td = Descriptor.GetTypeDescription(item);
            if (td is not null && td.Caption.StartsWith(k))
            {
                SelectedItem = item;
                return;
            }
        }
    }
}
