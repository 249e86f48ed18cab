/*
 * Exposes a read-only DumpEmptyRows flag; this interface does not extend IDataProvider.
 */
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;

namespace BriveVik.Data
{
  public interface IDataProviderDumpEmptyRows
  {
    bool DumpEmptyRows { get; }
  }
}
