/*
 * Supplies a filtered view of its data as an IDataSource.
 */
namespace BriveVik.Data.Common.Interfaces
{
    public interface IFilteredViewSource
    {
        IDataSource GetFilteredView();
    }
}
