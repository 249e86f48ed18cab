/*
 * Event contract for raising a request for available data sources, with the request passed as
 * AvailableDataSourceRequestedArgs.
 */
namespace BriveVik.Data.Common
{
  public delegate void AvailableDataSourceRequestedHandler(object sender, AvailableDataSourceRequestedArgs e);

  public interface IAvailableDataSourceRequest
  {
    event AvailableDataSourceRequestedHandler AvailableDataSourceRequested;
  }
}
