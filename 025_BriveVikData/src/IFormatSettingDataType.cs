using System;

namespace BriveVik.Data
{
  // Interface für IFormatSetting-Objekte, die zusätzlich noch anhand des per Parameter
  // angegebenen Wertes einen Datentyp zurückliefern.
  public interface IFormatSettingDataType : IFormatSetting
  {
    /// <summary>
    /// The type may depend on the value, not only on the setting.
    /// </summary>
    Type GetDataType(object value);
  }
}
