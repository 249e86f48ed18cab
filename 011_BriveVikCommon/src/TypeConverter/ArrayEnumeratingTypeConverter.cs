/*
 * Formats an object array as one line of text: it sorts a copy, then joins the non-null elements'
 * ToString results with the culture's list separator plus a space. Every other conversion, parsing
 * included, is left to StringConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace BriveVik.Common.TypeConverter
{
  public class ArrayEnumeratingTypeConverter : StringConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (value is object[] && destinationType == typeof (string))
      {
        StringBuilder stringBuilder = new StringBuilder();
        int listedCount = 0;
        // Sorts a clone, so the caller's array keeps its order.
        object[] inst = (object[]) ((object[]) value).Clone();
        try
        {
          // Elements that can't be compared make Sort throw; the exception is swallowed and the
          // copy is listed in whatever order Sort left it.
          Array.Sort<object>(inst);
        }
        catch
        {
        }
        foreach (object element in inst)
        {
          if (element != null)
          {
            // Only listed elements are counted, so a null adds no separator; e.g. {"b", null, "a"}
            // in an en-US culture gives "a, b".
            if (listedCount++ > 0)
              stringBuilder.Append((culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator + " ");
            stringBuilder.Append(element.ToString());
          }
        }
        return (object) stringBuilder.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
