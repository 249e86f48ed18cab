/*
 * Lets a DataGridView edit a cell through a type-description combo tree. The grid hands itself,
 * the row index and the starting value to the explicit IDataGridViewEditingControl members, and it
 * reads the selected item back as the formatted value. A change of selection sets the shared
 * valueChanged flag and marks the grid's current cell dirty, which is how the grid learns there is
 * something to commit. Reset empties the list without raising that notification.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Implements a control for editing cells of a DataGridView
    /// </summary>
    internal partial class UITypeDescriptorCellEditControl
            : TypeDescriptionComboBoxTree, IDataGridViewEditingControl
    {
        public UITypeDescriptorCellEditControl()
        {
            // Every selection change from here on marks the cell dirty, so
            // EditingControlDataGridView must be set before the user can pick an item.
            SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
            AutosizeDropDownWidth = true;
        }

        public void Reset()
        {
            // The handler is detached while the data source is cleared, so emptying the list
            // neither sets valueChanged nor flags the grid's cell as dirty.
            SelectedItemChanged -= UITypeDescriptorCellEditControl_SelectedItemChanged;
            DataSource = null;
            // The handler is reattached so the next edit session reports changes again.
            SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
        }

        private void UITypeDescriptorCellEditControl_SelectedItemChanged(object sender,
            EventArgs e)
        {
            valueChanged = true;
            // This tells the grid the current cell holds an uncommitted value, so the grid will
            // fetch it through GetEditingControlFormattedValue.
            dataGridView.NotifyCurrentCellDirty(true);
        }


        #region IDataGridViewEditingControl Members

        /// <summary>
        /// Only the font and the two colours are copied from the cell style, so the editor matches
        /// the cell it covers.
        /// </summary>
        void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            BackColor = dataGridViewCellStyle.BackColor;
            ForeColor = dataGridViewCellStyle.ForeColor;
        }

        System.Windows.Forms.DataGridView IDataGridViewEditingControl.EditingControlDataGridView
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

        /// <summary>
        /// The formatted value is the selected item object itself, not a string.
        /// </summary>
        object IDataGridViewEditingControl.EditingControlFormattedValue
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

        /// <summary>
        /// Every key is declined, so the grid keeps handling navigation keys such as arrows, Tab
        /// and Enter whatever dataGridViewWantsInputKey says.
        /// </summary>
        bool IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            return false;
        }

        Cursor IDataGridViewEditingControl.EditingPanelCursor => Cursors.Default;

        object IDataGridViewEditingControl.GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return SelectedItem;
        }

        /// <summary>
        /// The list drops open only when the grid is in EditOnEnter mode, and the null check covers
        /// a control not yet bound to a grid; selectAll is ignored.
        /// </summary>
        void IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll)
        {
            if (dataGridView != null && dataGridView.EditMode == DataGridViewEditMode.EditOnEnter)
                ShowDropDown();
        }

        /// <summary>
        /// The grid does not move or resize the editor when its value changes.
        /// </summary>
        bool IDataGridViewEditingControl.RepositionEditingControlOnValueChange => false;

        #endregion
    }
}
