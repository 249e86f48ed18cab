/*
 * Bool converter built from the Sichtbar and Unsichtbar resource texts, in that order.
 */
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
  public class BoolVisibleTypeConverter : BoolTypeConverter
  {
    public BoolVisibleTypeConverter()
      : base(Resources.Sichtbar, Resources.Unsichtbar)
    {
    }
  }
}
