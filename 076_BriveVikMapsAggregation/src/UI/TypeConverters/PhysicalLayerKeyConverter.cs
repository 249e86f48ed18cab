/*
 * Offers the physical-layer key of an aggregation layer as a one-entry pick list. The only
 * standard value is the ID of m_layer's physical layer, which is shown by its name and turned back
 * into that ID. Each call re-reads m_layer.PhysicalLayer.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Auswahl der Gebietsebene einer Distriktebene: Eine Distriktebene zeigt immer die physikalische Ebene
  /// ihrer Struktur; angeboten wird deshalb nur deren ID, angezeigt wird ihr Name.
  /// </summary>
  public class PhysicalLayerKeyConverter : StringConverter
  {
    /// <summary>
    /// May be null; the members then act as if there were no physical layer.
    /// </summary>
    readonly AggregationBaseLayer m_layer;

    public PhysicalLayerKeyConverter(AggregationBaseLayer layer)
    {
      m_layer = layer;
    }

    IPhysicalLayer PhysicalLayer
    {
      get { return m_layer == null ? null : m_layer.PhysicalLayer; }
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return PhysicalLayer != null;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      IPhysicalLayer pl = PhysicalLayer;
      return new StandardValuesCollection(pl == null ? new string[0] : new string[] { pl.ID });
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      IPhysicalLayer pl = PhysicalLayer;
      // With ID "L1" and name "Districts", "L1" shows as "Districts"; if the name is empty, the ID
      // itself is shown.
      if (destinationType == typeof(string) && pl != null && value is string && (string)value == pl.ID)
        return string.IsNullOrEmpty(pl.Name) ? pl.ID : pl.Name;
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      IPhysicalLayer pl = PhysicalLayer;
      // Both the name and the ID give the ID back, so the shown text round-trips; other text goes
      // to StringConverter.
      if (pl != null && value is string && ((string)value == pl.Name || (string)value == pl.ID))
        return pl.ID;
      return base.ConvertFrom(context, culture, value);
    }
  }
}
