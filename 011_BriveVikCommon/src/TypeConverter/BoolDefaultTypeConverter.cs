/*
 * Bool converter for the default true and false resource texts. It offers a shared instance, an
 * option to turn unparsable text into null, and a way to read the texts in the invariant culture.
 */
using BriveVik.Common.Properties;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  public class BoolDefaultTypeConverter : BoolTypeConverter
  {
    public static BoolDefaultTypeConverter Instance = new BoolDefaultTypeConverter();

    public BoolDefaultTypeConverter()
      : base(Resources.BoolDefaultTrue, Resources.BoolDefaultFalse)
    {
    }

    /// <summary>
    /// When false, a text that is no bool converts to null instead of raising an exception.
    /// </summary>
    public bool ThrowException { get; set; } = true;

    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // With throwing on, base errors pass through unchanged; with it off, only FormatException
      // becomes null and other exceptions still propagate.
      if (ThrowException)
        return base.ConvertFrom(context, culture, value);
      try
      {
        return base.ConvertFrom(context, culture, value);
      }
      catch (System.FormatException)
      {
        return null;
      }
    }

    public static string GetInvariantText(bool b)
    {
      // The context maps the invariant culture to English, so this returns the English texts and
      // restores Resources.Culture afterwards.
      using (new CommonResourcesCultureContext(CultureInfo.InvariantCulture))
        return b ? Resources.BoolDefaultTrue : Resources.BoolDefaultFalse;
    }
  }
}
