/*
 * Supplies display text for AggregationMode values. It looks the mode's object up through
 * AggregationModeProvider, uses that object's Description as the caption, and inserts an empty
 * first category with SkipCategoriesHint set to 1. Any other value, or a mode without an object,
 * falls back to UITypeDescriptor.Default.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Aggregation.UIDescriptor
{
  public class AggregationModeUIDescriptor : UITypeDescriptor
  {
    public static readonly UITypeDescriptor Default = new AggregationModeUIDescriptor();

    public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
    {
      if (GetAggregationModeDescription(desc, obj, context, imageSize, noImage))
        return true;

      return UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
    }

    private bool GetAggregationModeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
    {
      if (!(obj is AggregationMode))
        return false;
      var aggr = (AggregationMode)obj;
      var aggrO = AggregationModeProvider.GetAggregationModeObject(aggr);
      // Returning false here hands the value on to the default descriptor.
      if (aggrO == null)
        return false;
      desc.Caption = aggrO.Description;
      desc.Categories.Insert(0, new TypeDescription(String.Empty, desc, imageSize));
      desc.SkipCategoriesHint = 1;
      return true;
    }

  }
}
