/*
 * Serves as the DataGridView editing control for a TypeDescriptionComboBoxTree cell. Changing the
 * selected item marks the control as changed and tells the grid that the current cell is dirty.
 * The grid reads and writes the cell value as the selected item object through the formatted-value
 * members. Reset clears the data source without that change being reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Containers;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.Models;
using BriveVik.Common.Helpers;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.TypeEditors;

namespace BriveVik.Common.Controls.DataGridView
{
	partial class UITypeDescriptorCellEditControl : TypeDescriptionComboBoxTree, IDataGridViewEditingControl {
        public UITypeDescriptorCellEditControl() {
            // A selection change must reach the grid, which dataGridView points to once the grid
            // has assigned EditingControlDataGridView.
            SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
            AutosizeDropDownWidth = true;
        }
        public void Reset() {
            // The handler is detached while DataSource is cleared, so the selection change caused
            // by clearing does not mark the cell dirty.
            SelectedItemChanged -= UITypeDescriptorCellEditControl_SelectedItemChanged;
            DataSource = null;
            SelectedItemChanged += UITypeDescriptorCellEditControl_SelectedItemChanged;
        }

        void UITypeDescriptorCellEditControl_SelectedItemChanged(object sender, EventArgs e) {
            valueChanged = true;
            dataGridView.NotifyCurrentCellDirty(true);
        }


        void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
			this.Font = dataGridViewCellStyle.Font;
			this.BackColor = dataGridViewCellStyle.BackColor;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
		}

		System.Windows.Forms.DataGridView IDataGridViewEditingControl.EditingControlDataGridView { get { return dataGridView; } set { dataGridView = value; } }

		/// <summary>
		/// The formatted value is the selected item object itself, not converted to a string.
		/// </summary>
		object IDataGridViewEditingControl.EditingControlFormattedValue { get { return SelectedItem; } set { SelectedItem = value; } }

		int IDataGridViewEditingControl.EditingControlRowIndex { get { return this.rowIndex; } set { this.rowIndex = value; } }

		bool IDataGridViewEditingControl.EditingControlValueChanged { get { return this.valueChanged; } set { this.valueChanged = value; } }

		bool IDataGridViewEditingControl.EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
			// Returning false leaves every key to the DataGridView instead of the combo tree.
			return false;
		}

		Cursor IDataGridViewEditingControl.EditingPanelCursor { get { return Cursors.Default; } }

		object IDataGridViewEditingControl.GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
			return SelectedItem;
		}

		void IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll) {
			if (this.dataGridView != null) {
				// In EditOnEnter mode, the drop-down opens as soon as editing begins.
				if (dataGridView.EditMode == DataGridViewEditMode.EditOnEnter)
					ShowDropDown();
			}
		}

		bool IDataGridViewEditingControl.RepositionEditingControlOnValueChange { get { return false; } }
	}
}
