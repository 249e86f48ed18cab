/*
 * List source whose GetList returns the typed IDataSource rather than a plain IList.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Common
{
  public interface IDataSourceSource : ILTComponent, IListSource
  {
    IDataSource GetList();
  }
}
