namespace BriveVik.Data.Common.Columns
{
    /// <summary>
    /// Marks a column of a view that is managed outside the view definition (for example a
    /// calculated column of the application): the view editor keeps it as it is instead of
    /// rebuilding it from a source column.
    /// </summary>
    public interface IExternalManagedColumn
    {
    }
}
