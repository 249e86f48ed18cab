using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Winkel in Grad wie <see cref="DegreeFloatConverter"/>; ein fehlender Wert (NaN) erscheint als leerer Text, und
  /// ein leerer Text ergibt NaN.
  /// </summary>
  public class NullableDegreeFloatConverter : DegreeFloatConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && (value == null || value is DBNull || (value is float f && float.IsNaN(f)) || (value is double d && double.IsNaN(d))))
        return string.Empty;
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value == null || value is DBNull || (value is string s && string.IsNullOrWhiteSpace(s)))
        return float.NaN;
      return base.ConvertFrom(context, culture, value);
    }
  }
}
