/*
 * Converts a maximum distance kept in meters to and from the text shown in a property grid, in
 * kilometers or miles depending on the region. ConvertTo and ConvertFrom both go through
 * DisplayUnit and the given culture, so a shown value is parsed back in the same unit.
 * float.MaxValue and empty text stand for each other, so "no limit" survives a round trip.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Aggregation.Metrics.Converter
{
  /// <summary>
  /// Maximale Entfernung (Wert in Metern) für das Eigenschaftsfenster: angezeigt und eingegeben in Kilometern, in
  /// Regionen ohne metrisches System in Meilen. float.MaxValue steht für "keine Begrenzung" und erscheint leer.
  /// </summary>
  public class ConstraintKmDistanceTypeConverter : TypeConverter
  {
    /// <summary>Einheit der Anzeige.</summary>
    public MetricUnit DisplayUnit
    {
      // Read on each call, so a change of the current region switches the unit for both display
      // and parsing.
      get { return RegionInfo.CurrentRegion.IsMetric ? MetricUnit.Kilometer : MetricUnit.Mile; }
    }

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
        double meters = Convert.ToDouble(value, CultureInfo.InvariantCulture);
        // The float.MaxValue sentinel comes back as empty text, matching what ConvertFrom returns
        // for empty input; infinity and NaN are shown empty too.
        if (meters >= float.MaxValue || double.IsInfinity(meters) || double.IsNaN(meters))
          return string.Empty;
        double shown = meters.ChangeUnit(MetricUnit.Meter, DisplayUnit);
        return shown.ToString("0.###", culture ?? CultureInfo.CurrentCulture);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      if (s != null)
      {
        s = s.Trim();
        if (s.Length == 0)
          return float.MaxValue;
        // Thousands separators are allowed, so in a German culture "1.500,5" parses as 1500.5;
        // negative input is refused below.
        double shown = double.Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture);
        if (shown < 0)
          throw new FormatException(s);
        return (float)shown.ChangeUnit(DisplayUnit, MetricUnit.Meter);
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
