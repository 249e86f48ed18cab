using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Text für Distriktsperrungen (<see cref="DistrictLockStates"/> oder deren ushort-Wert). Die Anwendung kann
  /// die Texte über <see cref="HandleConvertToString"/> und <see cref="HandleConvertFromString"/> ersetzen;
  /// sonst gilt <see cref="DistrictLockStates.ToString"/> bzw. die Zahl.
  /// </summary>
  public class DistrictLockStatesConverter : TypeConverter
  {
    /// <summary>Ersetzt die Umwandlung in Text; null für die Voreinstellung.</summary>
    public static Func<DistrictLockStates, string> HandleConvertToString { get; set; }

    /// <summary>Ersetzt die Umwandlung aus Text; liefert null für unbekannte Texte.</summary>
    public static Func<string, DistrictLockStates> HandleConvertFromString { get; set; }

    internal static DistrictLockStates ToLockStates(object value)
    {
      if (value is DistrictLockStates dls)
        return dls;
      if (value == null || value is DBNull)
        return null;
      return (DistrictLockStates)Convert.ToUInt16(value, CultureInfo.InvariantCulture);
    }

    public static string ToDisplayString(DistrictLockStates dls)
    {
      if (dls == null)
        return string.Empty;
      var h = HandleConvertToString;
      return h != null ? h(dls) : dls.ToString();
    }

    public static DistrictLockStates FromDisplayString(string s)
    {
      var h = HandleConvertFromString;
      DistrictLockStates result = h == null ? null : h(s);
      if (result != null)
        return result;
      ushort us;
      if (ushort.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out us))
        return (DistrictLockStates)us;
      if (string.IsNullOrEmpty(s) || s == DistrictLockStates.NewAllowAll().ToString())
        return DistrictLockStates.NewAllowAll();
      throw new FormatException(s);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
        return ToDisplayString(ToLockStates(value));
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      if (s != null)
        return FromDisplayString(s);
      return base.ConvertFrom(context, culture, value);
    }
  }

  /// <summary>
  /// Wie <see cref="DistrictLockStatesConverter"/> für Spalten, die die Sperrung als ushort speichern: aus Text
  /// wird wieder ein ushort.
  /// </summary>
  public class DistrictLockStatesConverterUshortWrapper : DistrictLockStatesConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      if (s != null)
        return (ushort)FromDisplayString(s);
      return base.ConvertFrom(context, culture, value);
    }
  }
}
