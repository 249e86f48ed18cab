namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// State of <see cref="UITypeDescriptorCellEditControl"/> as the grid's editing control.
    /// </summary>
    internal partial class UITypeDescriptorCellEditControl
    {
        /// <summary>The grid hosting the control while it edits a cell.</summary>
        private System.Windows.Forms.DataGridView dataGridView;

        /// <summary>The row of the cell being edited.</summary>
        private int rowIndex;

        /// <summary>True once the user changed the selection since the edit began.</summary>
        private bool valueChanged;
    }
}
