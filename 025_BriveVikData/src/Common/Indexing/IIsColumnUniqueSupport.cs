/*
 * Reports whether a column's values are unique; the caller decides whether DBNull values are
 * ignored.
 */
namespace BriveVik.Data.Common.Indexing
{
    public interface IIsColumnUniqueSupport
    {
        bool IsColumnUnique(bool ignoreDBNull);
    }
}
