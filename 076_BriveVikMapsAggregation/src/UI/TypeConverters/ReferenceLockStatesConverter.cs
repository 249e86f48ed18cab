/*
 * Turns a reference lock state into text. It accepts either a ReferenceLockStates object or a
 * number convertible to ushort; null and DBNull give an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Text für Zuordnungssperrungen (<see cref="ReferenceLockStates"/> oder deren ushort-Wert).
  /// </summary>
  public class ReferenceLockStatesConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        if (value == null || value is DBNull)
          return string.Empty;
        // Other values go through Convert.ToUInt16 and the type's explicit conversion, so an int 3
        // becomes the state for 3; Convert throws on non-numeric values or values outside 0 to
        // 65535.
        ReferenceLockStates rls = value as ReferenceLockStates ?? (ReferenceLockStates)Convert.ToUInt16(value, CultureInfo.InvariantCulture);
        return rls.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
