using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Copies a value edited in one cell to the other selected cells of the same column.
    /// </summary>
    public static class DataGridViewMultiSelectHelper
    {
        /// <summary>
        /// Returns true when the value was set (also when no other cell is selected); false when
        /// a read-only cell among the selected ones refused it.
        /// </summary>
        public static bool ApplyValueToSelected(System.Windows.Forms.DataGridView view, int columnIndex, object value)
        {
            if (view == null || columnIndex < 0)
                return false;
            bool result = true;
            foreach (DataGridViewCell cell in view.SelectedCells)
            {
                if (cell.ColumnIndex != columnIndex || cell.RowIndex < 0 || cell.OwningRow.IsNewRow)
                    continue;
                if (cell.ReadOnly)
                {
                    result = false;
                    continue;
                }
                if (!Equals(cell.Value, value))
                    cell.Value = value;
            }
            return result;
        }
    }
}
