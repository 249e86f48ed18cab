namespace BriveVik.Data.Common.Columns.RowState
{
    /// <summary>
    /// Tri is a third value beside True and False.
    /// </summary>
    public enum TriState
    {
        False,
        True,
        Tri,

        // Names used by the grid for the same values.
        No = False,
        Undefined = False,
        Normal = False,
        Yes = True,

        // Name used for Tri where two flags disagree.
        Unknown = Tri,
    }
}
