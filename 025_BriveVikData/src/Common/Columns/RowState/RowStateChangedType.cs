/*
 * Names the kinds of row-state change: selection, highlight and visibility changes, clearing the
 * selection, or a single selection.
 */
namespace BriveVik.Data.Common.Columns.RowState
{
    public enum RowStateChangedType
    {
        SelectionChanged,
        HighlightChanged,
        VisibleChanged,
        ClearSelection,
        SingleSelection,
    }
}
