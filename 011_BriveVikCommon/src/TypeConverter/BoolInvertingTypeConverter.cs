/*
 * Bool converter that passes the default true and false texts swapped, the reverse of
 * BoolDefaultTypeConverter.
 */
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
  public class BoolInvertingTypeConverter : BoolTypeConverter
  {
    public BoolInvertingTypeConverter()
      : base(Resources.BoolDefaultFalse, Resources.BoolDefaultTrue)
    {
    }
  }
}
