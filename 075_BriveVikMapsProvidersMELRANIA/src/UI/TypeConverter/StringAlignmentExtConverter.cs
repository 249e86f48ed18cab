/*
 * Offers the four StringAlignmentExt values with their resource display texts, matched by
 * position. Only Undefined is shown wrapped in parentheses, which sets it apart from the three
 * real alignments.
 */
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.Styles;
using styles = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter
{
  public class StringAlignmentExtConverter : KlartextTypeConverter
  {
    public StringAlignmentExtConverter()
      : base(
        new object[] { styles.StringAlignmentExt.Near, styles.StringAlignmentExt.Center, styles.StringAlignmentExt.Far, styles.StringAlignmentExt.Undefined },
        new[] { Resources.StringAlignmentExtConverter_Near, Resources.StringAlignmentExtConverter_Center, Resources.StringAlignmentExtConverter_Far, "(" + Resources.StringAlignmentExtConverter_Undefined + ")" })
    {
    }
  }
}
