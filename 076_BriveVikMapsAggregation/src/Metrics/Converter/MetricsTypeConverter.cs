/*
 * Offers the distance calculations usable for the edited object's root layer as a fixed drop-down,
 * and maps between a calculation and its caption. GetProviders asks MetricsRegistry for the root
 * layer's providers and drops those that report Unavailable. GetStandardValues and ConvertFrom
 * both use this list, and ConvertFrom falls back to the registry's lookup by ID.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BriveVik.Maps.Aggregation.Metrics.Converter
{
  /// <summary>
  /// Auswahl der Entfernungsberechnung (<see cref="IDistanceCalculationProvider"/>) im Eigenschaftsfenster: angezeigt
  /// wird die Beschriftung der Berechnung; angeboten werden die für die Wurzelebene des bearbeiteten Objekts
  /// (<see cref="ISettingsRootLayerProvider"/>) nicht ausdrücklich unverfügbaren Berechnungen.
  /// </summary>
  public class MetricsTypeConverter : TypeConverter
  {
    private static Providers.IGeographicStructure GetRootLayer(ITypeDescriptorContext context)
    {
      // Without a context, or when the edited instance does not provide a root layer, the root is
      // null and the registry returns only its fixed calculations.
      var rlp = context == null ? null : context.Instance as ISettingsRootLayerProvider;
      return rlp == null ? null : rlp.GetRootLayer();
    }

    private static IDistanceCalculationProvider[] GetProviders(ITypeDescriptorContext context)
    {
      var root = GetRootLayer(context);
      // The hint tells each provider that its availability is being asked for the value list.
      var ctx = new DefaultDistanceCalculationContext(root, DistanceCalculationContextHints.TypeConverterValues);
      return MetricsRegistry.Instance.GetProviders(root)
                            .Where(p => p.GetAvailability(ctx) != DistanceCalculationProviderAvailabilities.Unavailable)
                            .ToArray();
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // Exclusive: only the listed calculations can be picked, and no free text is accepted.
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(GetProviders(context));
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var p = value as IDistanceCalculationProvider;
      if (destinationType == typeof(string) && p != null)
        return p.GetCaption();
      if (destinationType == typeof(string) && value == null)
        return string.Empty;
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      if (s != null)
      {
        // Text is matched by caption or by ID, so both a displayed entry and a stored ID resolve;
        // the first match in list order wins.
        var p = GetProviders(context).FirstOrDefault(x => x.GetCaption() == s || x.GetID() == s);
        if (p == null)
          p = MetricsRegistry.Instance.GetById(s);
        if (p == null)
          throw new FormatException(s);
        return p;
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
