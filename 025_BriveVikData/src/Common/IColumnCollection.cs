/*
 * Marks an object that exposes its columns as a ColumnCollection.
 */
namespace BriveVik.Data.Common
{
  public interface IColumnCollection
  {
    ColumnCollection Columns { get;}
  }
}
