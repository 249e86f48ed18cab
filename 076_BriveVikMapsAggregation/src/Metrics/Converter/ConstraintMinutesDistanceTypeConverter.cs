/*
 * Converts a maximum travel time kept in seconds to and from minute text for a property grid.
 * Empty text and float.MaxValue stand for each other, so "no limit" survives a round trip.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Aggregation.Metrics.Converter
{
  /// <summary>
  /// Maximale Fahrzeit (Wert in Sekunden) für das Eigenschaftsfenster: angezeigt und eingegeben in Minuten.
  /// float.MaxValue steht für "keine Begrenzung" und erscheint leer.
  /// </summary>
  public class ConstraintMinutesDistanceTypeConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is IConvertible && !(value is string))
      {
        double seconds = Convert.ToDouble(value, CultureInfo.InvariantCulture);
        if (seconds >= float.MaxValue || double.IsInfinity(seconds) || double.IsNaN(seconds))
          return string.Empty;
        // Seconds are divided by 60 and shown with at most three decimals: 5400 gives "90", and
        // 125 gives "2.083".
        return (seconds / 60.0).ToString("0.###", culture ?? CultureInfo.CurrentCulture);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      if (s != null)
      {
        s = s.Trim();
        // Blank or whitespace-only input means no limit.
        if (s.Length == 0)
          return float.MaxValue;
        double minutes = double.Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture);
        // Negative minutes are refused; zero is accepted and gives 0 seconds.
        if (minutes < 0)
          throw new FormatException(s);
        // 90.5 minutes give 5430 seconds. The result is narrowed to float, which is the type of
        // the sentinel that ConvertTo checks for.
        return (float)(minutes * 60.0);
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
