using System.Xml.Serialization;

namespace BriveVik.Data
{
  // Objekt implementiert konvertierung nach der TypeConverter für den verwendeten Typen
  // ist nicht genug, um alle Typen korrekt zu formatieren (bsp: int*int gibt double!)
  public interface IFormatSettingConvertFrom : IFormatSetting
  {
    /// <summary>
    /// When true, callers convert the value first instead of formatting its runtime type.
    /// </summary>
    bool MustConvertFrom { get; }
  }
}
