namespace BriveVik.Data.Common.Columns.RowState
{
    /// <summary>
    /// The per-row states a row state column can carry.
    /// </summary>
    public enum RowStateType
    {
        Select,
        Highlight,
        Visible,
        Error,
        Modified,
        Begin,
        End,

        // Names used by the grid for the same states.
        Marked = Select,
        On = Select,
        Highlighted = Highlight,
        Mouse = Highlight,
        BeginUpdate = Begin,
        EndUpdate = End,
    }
}
