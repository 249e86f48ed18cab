using System.Collections.Generic;
using BriveVik.Common.Controls.DataGridView.Internal;

namespace System.Windows.Forms
{
    /// <summary>
    /// Selection helpers for grids: keep and reapply a selection, remove the selected rows.
    /// </summary>
    public static class DataGridViewSelectionExtensions
    {
        public static DataGridViewSelectionState SaveSelectionState(this DataGridView view)
        {
            var state = new DataGridViewSelectionState();
            state.Save(view);
            return state;
        }

        public static void RestoreSelectionState(this DataGridView view, DataGridViewSelectionState state)
        {
            if (state == null)
                return;
            state.Restore(view);
        }

        /// <summary>
        /// Removes every selected row except the new-row placeholder.
        /// </summary>
        public static void RemoveSelectedRows(this DataGridView view)
        {
            if (view == null)
                return;
            var rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in view.SelectedRows)
            {
                if (!row.IsNewRow)
                    rows.Add(row);
            }
            foreach (var row in rows)
                view.Rows.Remove(row);
        }

        /// <summary>
        /// Moves the rows that hold selected cells one place up; nothing moves when the first of
        /// them is already the top row. The selection moves with the rows.
        /// </summary>
        public static void MoveUpSelectedRows(this DataGridView view)
        {
            MoveSelectedRows(view, -1);
        }

        /// <summary>
        /// Moves the rows that hold selected cells one place down, never below the new-row
        /// placeholder. The selection moves with the rows.
        /// </summary>
        public static void MoveDownSelectedRows(this DataGridView view)
        {
            MoveSelectedRows(view, 1);
        }

        private static void MoveSelectedRows(DataGridView view, int delta)
        {
            if (view == null)
                return;
            var rowIndices = new SortedSet<int>();
            var cells = new List<KeyValuePair<int, int>>();
            foreach (DataGridViewCell cell in view.SelectedCells)
            {
                if (cell.RowIndex < 0 || view.Rows[cell.RowIndex].IsNewRow)
                    continue;
                rowIndices.Add(cell.RowIndex);
                cells.Add(new KeyValuePair<int, int>(cell.RowIndex, cell.ColumnIndex));
            }
            if (rowIndices.Count == 0)
                return;
            int lastRow = view.Rows.Count - 1;
            if (view.AllowUserToAddRows && lastRow >= 0 && view.Rows[lastRow].IsNewRow)
                lastRow--;
            if (delta < 0 ? rowIndices.Min == 0 : rowIndices.Max >= lastRow)
                return;

            view.EndEdit();
            var current = view.CurrentCell;
            DataGridViewRow currentRow = current == null ? null : current.OwningRow;
            int currentColumn = current == null ? -1 : current.ColumnIndex;

            // Upwards the top row moves first, downwards the bottom one, so no row overtakes
            // another selected row.
            IEnumerable<int> order = delta < 0 ? rowIndices : rowIndices.Reverse();
            foreach (int index in order)
            {
                DataGridViewRow row = view.Rows[index];
                view.Rows.RemoveAt(index);
                view.Rows.Insert(index + delta, row);
            }

            if (currentRow != null && currentRow.Index >= 0 && currentColumn >= 0)
                view.CurrentCell = currentRow.Cells[currentColumn];
            view.ClearSelection();
            foreach (var cell in cells)
                view.Rows[cell.Key + delta].Cells[cell.Value].Selected = true;
        }
    }
}
