/*
 * Bool converter built from the two BoolInvAllow resource texts, in the reverse order of
 * BoolInvAllowTypeConverter.
 */
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
  public class BoolAllowTypeConverter : BoolTypeConverter
  {
    public BoolAllowTypeConverter()
      : base(Resources.BoolInvAllowFalse, Resources.BoolInvAllowTrue)
    {
    }
  }
}
