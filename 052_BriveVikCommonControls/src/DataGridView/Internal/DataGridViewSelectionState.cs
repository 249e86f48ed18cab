/*
 * Saves a DataGridView's selection as plain row and cell positions and reapplies them later. Save
 * records whole selected rows, and records individual cells only when no full row is selected.
 * Restore clears the grid's selection and reselects each saved position that is still in range, so
 * Save must run before Restore. Positions are stored by index, not by row identity, so rows that
 * shift between the two calls get a different selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView.Internal
{
    public class DataGridViewSelectionState
    {
        /// <summary>
        /// Row indexes from the last Save; this list and the cell list are cleared together at the
        /// start of every Save.
        /// </summary>
        List<int> m_RestoreSelection = new List<int>();
        private List<CellAdress> m_RestoreSelectionCells = new List<CellAdress>();

        public DataGridViewSelectionState()
        {
            
        }

        public void Save(System.Windows.Forms.DataGridView view)
        {
            if (view == null)
            {
                return;
            }

            m_RestoreSelection.Clear();
            m_RestoreSelectionCells.Clear();

            //since get selection on muliple selected rows gets slow when viewing a large dataset
            //we use two different methods:

            // save selected rows, save selected cells
            foreach (DataGridViewRow row in view.SelectedRows)
            {
                m_RestoreSelection.Add(row.Index);
            }

            // Cells are recorded only when no full row is selected, so a row selection is never
            // stored a second time cell by cell.
            if (view.SelectedRows.Count == 0)
            {
                foreach (DataGridViewCell cell in view.SelectedCells)
                {
                    m_RestoreSelectionCells.Add(new CellAdress {ColumnIndex = cell.ColumnIndex, RowIndex = cell.RowIndex});
                }
            }
        }

        public void Restore(System.Windows.Forms.DataGridView view)
        {
            if (view == null)
            {
                return;
            }

            // When nothing was saved, Restore returns without clearing, so the grid keeps whatever
            // selection it has now.
            if (m_RestoreSelection.Count == 0 && m_RestoreSelectionCells.Count == 0)
            {
                return;
            }

            ((ISupportInitialize)view).BeginInit();
            // BeginInit and EndInit bracket the reselection, and EndInit sits in finally so it
            // runs even if setting Selected throws.
            try
            {
                //deselect all rows
                view.ClearSelection();

                // restore rows selection
                foreach (int rowindex in m_RestoreSelection)
                {
                    // Only the upper bound is checked; for example, a saved row 7 is skipped once
                    // the grid has 5 rows.
                    if (rowindex < view.Rows.Count)
                    {
                        view.Rows[rowindex].Selected = true;
                    }
                }

                // restore cells selection
                foreach (CellAdress selectedcell in m_RestoreSelectionCells)
                {
                    // The column is checked against that row's own cell count before the cell is
                    // selected.
                    if (selectedcell.RowIndex < view.Rows.Count && selectedcell.ColumnIndex < view.Rows[selectedcell.RowIndex].Cells.Count)
                    {
                        view.Rows[selectedcell.RowIndex].Cells[selectedcell.ColumnIndex].Selected = true;
                    }
                }
            }
            finally
            {
                ((ISupportInitialize)view).EndInit();
            }
        }

        private class CellAdress
        {
            public int RowIndex { get; set; }
            public int ColumnIndex { get; set; }
        }
    }
}
