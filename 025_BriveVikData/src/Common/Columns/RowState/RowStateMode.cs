namespace BriveVik.Data.Common.Columns.RowState
{
    /// <summary>
    /// Replace swaps out the existing row states, Add combines with them.
    /// </summary>
    public enum RowStateMode
    {
        Replace,
        Add,

        /// <summary>
        /// Toggles the state of the row.
        /// </summary>
        XOR,

        Set = Replace,
    }
}
