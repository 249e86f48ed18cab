/*
 * Reports whether a primary key exists, gives its column names as an array, and checks one column
 * against it.
 */
namespace BriveVik.Data.Common.Interfaces
{
    public interface IPrimaryKey
    {
        bool HasPrimaryKey { get; }
        string[] PrimaryKey { get; }
        bool IsPrimaryKey(string columnName);
    }
}
