/*
 * CultureInfoTypeConverter offers a fixed list of specific cultures and shows and parses cultures
 * by display name. The invariant culture round-trips through the fixed text "(Standard)".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Offers the specific cultures, sorted by their display name, and shows a culture by its
  /// display name; the invariant culture shows as "(Standard)".
  /// </summary>
  public class CultureInfoTypeConverter : CultureInfoConverter
  {
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Specific cultures exclude the neutral and invariant cultures, so "(Standard)" is never in
      // the drop-down, although both conversions accept it.
      var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
      // Sorting by the displayed text in the current culture makes the drop-down alphabetical as
      // the user reads it.
      Array.Sort(cultures, (a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
      return new StandardValuesCollection(cultures);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var ci = value as CultureInfo;
      if (destinationType == typeof(string) && ci != null)
      {
        return ci.Equals(CultureInfo.InvariantCulture) ? "(Standard)" : ci.DisplayName;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var text = value as string;
      if (text != null)
      {
        // This exact, case-sensitive check runs before the loop so "(Standard)" maps back to the
        // invariant culture.
        if (text == "(Standard)")
          return CultureInfo.InvariantCulture;
        // The search covers all cultures, more than the list offers. If two cultures share a
        // display name, the first in enumeration order wins.
        foreach (var ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
        {
          if (string.Equals(ci.DisplayName, text, StringComparison.CurrentCultureIgnoreCase))
            return ci;
        }
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
