/*
 * Offers the street map provider types of a StreetMapLayerModel as choices and shows each one by
 * its Description. Every CheckFill call empties the list and refills it from the layer.
 * GetStandardValues, GetStandardValuesSupported and ConvertTo all call it, so the choices follow
 * the current context. ConvertFrom only reads whatever list an earlier call left behind.
 */
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  public class StreetMapLayerTypeConverter : System.ComponentModel.TypeConverter
  {

    /// <summary>
    /// Rebuilt on each CheckFill. It is empty when the context is null or does not hold a
    /// StreetMapLayerModel.
    /// </summary>
    private List<StreetMapProviderTypeModel> sTileProviders = new List<StreetMapProviderTypeModel>();

    public StreetMapLayerTypeConverter()
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      CheckFill(context);
      StandardValuesCollection result = new StandardValuesCollection(sTileProviders);
      return result;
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
      CheckFill(context);
      // Anything that is not a StreetMapProviderTypeModel, including null, converts to null.
      StreetMapProviderTypeModel streetMapProvider = value as StreetMapProviderTypeModel;
      if (streetMapProvider == null)
      {
        return null;
      }
      return streetMapProvider.Description;
    }

    /// <summary>
    /// Not exclusive, so free text is also accepted and passed on to ConvertFrom.
    /// </summary>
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
      // Matches Description while ignoring case, so typing standard finds a provider described as
      // Standard. No match yields null.
      var tileprovider = sTileProviders.Where(p => string.Compare(p.Description, (string)value, true) == 0);
      return tileprovider.FirstOrDefault();
    }

    protected void CheckFill(ITypeDescriptorContext context)
    {
      sTileProviders.Clear();
      if (context == null)
        return;
      if (!(context.Instance is StreetMapLayerModel))
        return;
      StreetMapLayerModel streamapModel = context.Instance as StreetMapLayerModel;

      var tilemanager = streamapModel.GetStreetMapProviderTypes();
      sTileProviders.AddRange(tilemanager);
    }

  }
}
