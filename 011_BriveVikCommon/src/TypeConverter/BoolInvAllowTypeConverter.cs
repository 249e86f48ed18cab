/*
 * Bool converter built from the two BoolInvAllow resource texts, in the opposite order to
 * BoolAllowTypeConverter.
 */
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
  public class BoolInvAllowTypeConverter : BoolTypeConverter
  {
    public BoolInvAllowTypeConverter()
      : base(Resources.BoolInvAllowTrue, Resources.BoolInvAllowFalse)
    {
    }
  }
}
