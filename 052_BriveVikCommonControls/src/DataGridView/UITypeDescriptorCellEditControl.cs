/*
 * Lets a DataGridView cell edit its value through a type-description tree combo box. The grid
 * assigns the grid and row through the IDataGridViewEditingControl members. Any change of
 * selection marks the control's value as changed and the current cell as dirty, and the formatted
 * value read or written by the grid is the selected item object itself.
 */
namespace BriveVik.Common.Controls.DataGridView;

using BriveVik.Common.Controls.UIElements;

using System;
using System.Windows.Forms;

internal partial class UITypeDescriptorCellEditControl : TypeDescriptionComboBoxTree, IDataGridViewEditingControl
{
    public UITypeDescriptorCellEditControl()
    {
        // The constructor subscribes to selection changes, widens the drop-down to fit its content
        // and expands every tree node.
        SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
        AutosizeDropDownWidth = true;
        Expand = TypeDescriptionTreeView.ExpandStyle.All;
    }

    public void Reset()
    {
        // The handler is detached while DataSource is cleared, so clearing the list does not mark
        // the cell dirty; it is re-attached afterwards.
        SelectedItemChanged -= UITypeDescriptorCellEditControl_SelectedItemChanged;
        DataSource = null;
        SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
    }

    private void UITypeDescriptorCellEditControl_SelectedItemChanged(object? sender, EventArgs e)
    {
        // Sets the changed flag and tells the grid that the current cell is dirty, so the grid
        // treats the edit as a pending change to commit.
        valueChanged = true;
        dataGridView.NotifyCurrentCellDirty(true);
    }

    void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        this.Font = dataGridViewCellStyle.Font;
        this.BackColor = dataGridViewCellStyle.BackColor;
        this.ForeColor = dataGridViewCellStyle.ForeColor;
    }

    DataGridView? IDataGridViewEditingControl.EditingControlDataGridView
    {
        get
        {
            return dataGridView;
        }
        set
        {
            dataGridView = value;
        }
    }

    object? IDataGridViewEditingControl.EditingControlFormattedValue
    {
        get
        {
            return SelectedItem;
        }
        set
        {
            SelectedItem = value;
        }
    }

    int IDataGridViewEditingControl.EditingControlRowIndex
    {
        get
        {
            return rowIndex;
        }
        set
        {
            rowIndex = value;
        }
    }

    bool IDataGridViewEditingControl.EditingControlValueChanged
    {
        get
        {
            return valueChanged;
        }
        set
        {
            valueChanged = value;
        }
    }

    bool IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
    {
        // Returns false for every key, so the grid keeps all keyboard handling.
        return false;
    }

    Cursor? IDataGridViewEditingControl.EditingPanelCursor
    {
        get
        {
            return Cursors.Default;
        }
    }

    object? IDataGridViewEditingControl.GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
    {
        // The context is ignored; the raw selected item is returned as the formatted value.
        return SelectedItem;
    }

    void IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll)
    {
        // Only in EditOnEnter mode is the drop-down opened as soon as editing starts.
        if (dataGridView != null && dataGridView.EditMode == DataGridViewEditMode.EditOnEnter)
        {
            ShowDropDown();
        }
    }

    bool IDataGridViewEditingControl.RepositionEditingControlOnValueChange
    {
        get
        {
            return false;
        }
    }
}
