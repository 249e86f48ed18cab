/*
 * Combo box grid cell that reports a new value as soon as the user picks an entry. While editing,
 * it listens to the editing combo box's SelectedIndexChanged event. On each change it writes the
 * selected item into Value and raises CellValueChanged. Detaching the editing control removes that
 * handler again.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Easymap.App.Kopplung
{
    class NotifyingComboboxCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// Holds the editing control of the current edit. It is set in InitializeEditingControl and
        /// read by the selection handler.
        /// </summary>
        private ComboBox m_cb;

        /// <summary>
        /// Erstellt eine neue Instanz.
        /// </summary>
        public NotifyingComboboxCell() : base() { }

        /// <summary>
        /// Überschrieben.
        /// </summary>
        public override void DetachEditingControl()
        {
            if (m_cb != null)
            {
                m_cb.SelectedIndexChanged -= new EventHandler(m_cb_SelectedIndexChanged);
            }
            base.DetachEditingControl();
        }

        /// <summary>
        /// Überschrieben.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // The grid reuses one editing control across cells. Without the removal in
            // DetachEditingControl, the handler would keep firing for later edits.
            m_cb = this.DataGridView.EditingControl as ComboBox;

            if (m_cb != null)
            {
                m_cb.SelectedIndexChanged += new EventHandler(m_cb_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Überschrieben.
        /// </summary>
        protected override bool SetValue(int rowIndex, object value)
        {
            // Ungültigen Wert nicht zuweisen.
            if (value != null)
            {
                // A value whose type does not match ValueType is dropped, yet the call still
                // reports success.
                if (!LTComponentHelper.MatchType(value.GetType(), this.ValueType))
                {
                    return true;
                }
            }

            return base.SetValue(rowIndex, value);
        }

        private void m_cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewCellEventArgs de = new DataGridViewCellEventArgs(this.ColumnIndex, this.RowIndex);

            // Emit a cell value changed notification
            this.Value = m_cb.SelectedItem;
            this.RaiseCellValueChanged(de);
        }

    }
}
