/*
 * Offers the StreetMapProviderModel entries from a StreetMapLayerModel's Management as choices and
 * shows each by its Caption. Unlike the provider type converter, CheckFill fills the list once and
 * keeps it for this converter instance, so later contexts see the first layer's providers.
 * ConvertTo works on the value alone, and ConvertFrom searches the cached list.
 */
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class StreetMapTypeConverter : System.ComponentModel.TypeConverter
  {

    /// <summary>
    /// Cached providers. The list stays empty, and CheckFill tries again, until a context holding a
    /// StreetMapLayerModel returns at least one provider.
    /// </summary>
    protected List<StreetMapProviderModel> sTileProviders = new List<StreetMapProviderModel>();

    public StreetMapTypeConverter()
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      CheckFill(context);
      return new StandardValuesCollection(sTileProviders);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      CheckFill(context);
      return true;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return true;
      }
      return false;
    }
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      StreetMapProviderModel streetMapProvider = value as StreetMapProviderModel;
      if (streetMapProvider == null)
      {
        return null;
      }
      return streetMapProvider.Caption;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return false;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return true;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // Matches Caption while ignoring case and returns the first hit. It returns null if nothing
      // matches or if the list was never filled.
      var tileprovider = sTileProviders.Where(p => string.Compare(p.Caption, (string)value, true) == 0);
      return tileprovider.FirstOrDefault();
    }

    protected void CheckFill(ITypeDescriptorContext context)
    {
      // Once filled, the list is never refreshed, and the Clear below only runs on a list that is
      // already empty.
      if (sTileProviders.Count > 0)
        return;
      sTileProviders.Clear();
      if (context == null)
        return;
      if (!(context.Instance is StreetMapLayerModel))
        return;
      StreetMapLayerModel streamapModel = context.Instance as StreetMapLayerModel;

      var tilemanager = streamapModel.Management.GetStreetMapProviders();
      sTileProviders.AddRange(tilemanager);
    }
  }
}
