/*
 * Bool converter built from the BoolSelectedTrue and BoolSelectedFalse resource texts, in that
 * order.
 */
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
  public class BoolSelectedTypeConverter : BoolTypeConverter
  {
    public BoolSelectedTypeConverter()
      : base(Resources.BoolSelectedTrue, Resources.BoolSelectedFalse)
    {
    }
  }
}
