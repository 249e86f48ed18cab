/*
 * Internal interface exposing one flag, IsCalculatingFilter, for data source filters.
 */
namespace BriveVik.Data.Common
{
  internal interface IDataSourceFilter
  {
    bool IsCalculatingFilter { get; }
  }

}
