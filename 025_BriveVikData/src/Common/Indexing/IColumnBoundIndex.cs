/*
 * Lets an index report, read-only, the name of the column it is bound to.
 */
namespace BriveVik.Data.Common.Indexing
{
    public interface IColumnBoundIndex
    {
        string ColumnName { get; }
    }
}
