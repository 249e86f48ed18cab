/*
 * Data provider that can also be closed through Close, separately from Dispose.
 */
namespace BriveVik.Data
{
  public interface IClosableDataProvider : IDataProvider
  {
    void Close();
  }
}
