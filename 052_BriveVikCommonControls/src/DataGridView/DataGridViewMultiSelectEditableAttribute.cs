using System;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Marks a cell type whose value may be edited for all selected cells at once; the
    /// MultiSelectDataGridView keeps the selection when such a cell is clicked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DataGridViewMultiSelectEditableAttribute : Attribute
    {
    }
}
