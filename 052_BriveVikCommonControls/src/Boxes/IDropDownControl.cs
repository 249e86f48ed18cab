using System;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// The list shown in the drop-down of a <see cref="UIElements.ComboBoxDropDown"/>: it gets the
    /// combo's descriptor, data and selection, sizes itself and reports the user's choice.
    /// </summary>
    public interface IDropDownControl
    {
        UITypeDescriptor Descriptor { get; set; }

        object DataSource { get; set; }

        object SelectedItem { get; set; }

        /// <summary>The width the combo proposes for the drop-down.</summary>
        int PreferedWidth { get; set; }

        int DropDownWidth { get; }

        int DropDownHeight { get; }

        /// <summary>Builds the content; called after data and selection are set, before showing.</summary>
        void PrepareShow();

        /// <summary>The width the content needs, at least <paramref name="preferredWidth"/>.</summary>
        int CalcPreferredWidth(int preferredWidth);

        /// <summary>The user chose an item.</summary>
        event EventHandler SelectedItemChanged;

        /// <summary>The control asks its drop-down to close.</summary>
        event EventHandler Closed;
    }
}
