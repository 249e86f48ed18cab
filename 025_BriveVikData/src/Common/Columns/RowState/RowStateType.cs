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
        End
    }
}
