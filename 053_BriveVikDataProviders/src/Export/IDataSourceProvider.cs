/*
 * Declares getting a data source and releasing it again.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Providers.Export {
  public interface IDataSourceProvider {
    ILTComponent GetDataSource();
    void ReleaseDataSource(ILTComponent c);
  }
}
