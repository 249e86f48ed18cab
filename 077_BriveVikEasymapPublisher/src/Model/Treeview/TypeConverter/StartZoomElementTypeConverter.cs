/*
 * Lets a ViewModel property pick its start zoom element, which is either the view itself or one of
 * its print-area layers. Stored values are the element name prefixed with "__N", while captions
 * are shown. ConvertTo turns a stored value into a caption and ConvertFrom reverses it, checking
 * the view before the print areas. The list is exclusive, so only these entries can be chosen.
 */
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class StartZoomElementTypeConverter : StringConverter
  {
    public StartZoomElementTypeConverter()
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // The view's own entry comes first. It is followed by each print-area NotSupportedLayerModel
      // that SurrogateWorker.FindByType returns for the view.
      ViewModel viewm = (ViewModel)context.Instance;
      List<string> values = new List<string>();

      values.Add("__N" + viewm.Name);

      IEnumerable<NotSupportedLayerModel> nslList = SurrogateWorker.FindByType<NotSupportedLayerModel>(viewm).Where(p => p.IsPrintArea);

      foreach (var item in nslList)
      {
        values.Add("__N" + item.Name);
      }

      return new StandardValuesCollection(values);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return typeof(string) == sourceType;
    }

    /// <summary>
    /// Turns a shown caption back into a stored name. A match on the view caption returns "__N" plus
    /// the view Name, while a print area match returns "__N" plus its name.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      if (context == null)
      {
        return null;
      }
      string caption = (string)value;
      ViewModel viewm = (ViewModel)context.Instance;

      if (caption == viewm.Caption)
      {
        return "__N" + viewm.Name;
      }

      // This lookup only accepts print areas with a matching caption; null if none matches.
      string resultname = SurrogateWorker.FindByType<NotSupportedLayerModel>(viewm).Where(p => p.Caption == caption && p.IsPrintArea).Select(p => "__N" + p.Name).FirstOrDefault();

      return resultname;
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (context == null)
      {
        return null;
      }

      string name = (string)value;
      ViewModel viewm = (ViewModel)context.Instance;

      // Example: a view with Name Main and Caption Overview stores __NMain and shows Overview. The
      // view is tested first, so it wins over a print area that has the same name.
      if (name == "__N" + viewm.Name)
      {
        return viewm.Caption;
      }

      // A value that matches neither the view nor any print area, including null, displays as
      // null.
      string resultcaption = SurrogateWorker.FindByType<NotSupportedLayerModel>(viewm).Where(p => "__N" + p.Name == name && p.IsPrintArea).Select(p => p.Caption).FirstOrDefault();

      return resultcaption;
    }
  }
}
