/*
 * Format setting that can also return a rounded form of a value.
 */
using System.Xml.Serialization;

namespace BriveVik.Data
{
  public interface IRoundingFormatSetting : IFormatSetting
  {
    object GetRoundedValue(object obj);
  }
}
