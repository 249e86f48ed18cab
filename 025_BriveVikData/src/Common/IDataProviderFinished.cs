/*
 * Data provider extension with a Finished callback that receives a ProviderBasedDataSource.
 */
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;

namespace BriveVik.Data.Common
{
  public interface IDataProviderFinished : IDataProvider
  {
    void Finished(ProviderBasedDataSource dataSource);
  }
}
