/*
 * A DataGridView that keeps a multi-cell selection when the user left-clicks, with no modifier
 * key, a cell that is already selected and whose column's cell type carries
 * DataGridViewMultiSelectEditableAttribute. The selection is saved on mouse down and restored on
 * each SelectionChanged until mouse up clears it. A guard flag stops the restore from re-entering
 * the handler. Optionally, the Delete key removes the selected rows.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.DataGridView.Internal;

#pragma warning disable CS1584 // XML-Kommentar: ungültiges syntaktisches Format in cref-Attribut

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Grid supported multiple select on cell content via attribute <see cref="DataGridViewMultiSelectEditableAttribute"/>
    /// </summary>
    public class MultiSelectDataGridView : System.Windows.Forms.DataGridView
    {
        #region Fields

        private System.Windows.Forms.DataGridViewCell m_MultiSelectEditCell;
        /// <summary>
        /// This is set while RestoreSelectionState runs, because restoring raises SelectionChanged
        /// again.
        /// </summary>
        bool m_IgnoreSelectionChanged;
        /// <summary>
        /// This is non-null only between a qualifying mouse down and the next mouse up.
        /// </summary>
        DataGridViewSelectionState m_SavedSelectionState;

        #endregion

        #region Actice
        public MultiSelectDataGridView()
        {
        }
        #endregion

        #region Properties 

        public System.Windows.Forms.DataGridViewCell MultiSelectEditCell
        {
            get { return m_MultiSelectEditCell; }
            set { m_MultiSelectEditCell = value; }
        }
        [System.ComponentModel.DisplayName("DeleteRowOnDeleteKey")]
        [System.ComponentModel.Category("Behavior")]
        public bool DeleteRowOnDeleteKey { get; set; }

        #endregion

        #region Event Handlers Overrides

        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
            base.SetSelectedCellCore(columnIndex, rowIndex, selected);
        }

        protected override void SetSelectedRowCore(int rowIndex, bool selected)
        {
            base.SetSelectedRowCore(rowIndex, selected);
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Right and middle clicks, clicks with Shift, Ctrl or Alt held, and header clicks
            // (index below zero) get the base behaviour and nothing is saved.
            if (e.Button != MouseButtons.Left || Control.ModifierKeys != Keys.None ||
                e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                base.OnCellMouseDown(e);
                return;
            }

            var ct = Columns[e.ColumnIndex].CellType;
            if (ct != null &&
                ct.IsDefined(typeof(DataGridViewMultiSelectEditableAttribute), true) &&
                Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
            {
                // The selection is saved before the base handler runs, because the base handler
                // would reduce the selection to the clicked cell.
                m_SavedSelectionState = this.SaveSelectionState();
            }

            base.OnCellMouseDown(e);
        }

        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseUp(e);
            // The state is cleared after the base handler, so the saved selection still holds for
            // selection changes raised during mouse up.
            m_SavedSelectionState = null;
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);

            if (m_IgnoreSelectionChanged)
                return ;

            m_IgnoreSelectionChanged = true;
            try
            {
                if (m_SavedSelectionState != null)
                {
                    this.RestoreSelectionState(m_SavedSelectionState);
                }
            }
            finally
            {
                m_IgnoreSelectionChanged = false;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Delete removes rows only in EditOnEnter mode, with DeleteRowOnDeleteKey on and at
            // least one whole row selected. Returning true marks the key as handled.
            if (EditMode == DataGridViewEditMode.EditOnEnter &&
                 DeleteRowOnDeleteKey &&
                 keyData == Keys.Delete &&
                 SelectedRows.Count > 0)
            {
                this.RemoveSelectedRows();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        #endregion
    }
}
