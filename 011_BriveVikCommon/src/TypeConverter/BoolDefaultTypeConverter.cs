using BriveVik.Common.Properties;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  public class BoolDefaultTypeConverter : BoolTypeConverter
  {
    /// <summary>
    /// Shared instance for callers that need no converter of their own.
    /// </summary>
    public static BoolDefaultTypeConverter Instance = new BoolDefaultTypeConverter();

    public BoolDefaultTypeConverter()
      : base(Resources.BoolDefaultTrue, Resources.BoolDefaultFalse)
    {
    }

    /// <summary>
    /// The text always comes from the invariant resources, whatever the current resource culture
    /// is.
    /// </summary>
    public static string GetInvariantText(bool b)
    {
      using (new CommonResourcesCultureContext(CultureInfo.InvariantCulture))
        return b ? Resources.BoolDefaultTrue : Resources.BoolDefaultFalse;
    }
  }
}
