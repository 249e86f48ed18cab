/*
 * Internal contract for objects that hold a size value data column name and the visible columns
 * that can be chosen.
 */
using BriveVik.Charts;

namespace BriveVik.Charts.EditorHelper
{
    using BriveVik.Data.Common;
    
    internal interface ISizeColumnNameProperty
    {
        string SizeValueDataColumn { get; set; }
        System.Collections.Generic.IEnumerable<Column> AvailableVisibleColumns { get; }
    }
}
