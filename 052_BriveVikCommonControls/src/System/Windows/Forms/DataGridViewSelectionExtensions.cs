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
    }
}
