/*
 * Data provider whose source is named by a settable Filename property.
 */
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;

namespace BriveVik.Data
{
  public interface IFileBasedDataProvider : IDataProvider
  {
    string Filename { get; set; }
  }
}
