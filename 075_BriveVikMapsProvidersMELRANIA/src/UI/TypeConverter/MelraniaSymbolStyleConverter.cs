/*
 * Offers the two MelraniaSymbolStyle values, Solid and Shadowed, for property editing. Each value
 * is paired by position with its resource display text.
 */
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.Styles;
using styles = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter
{
  public class MelraniaSymbolStyleConverter : KlartextTypeConverter
  {
    public MelraniaSymbolStyleConverter()
      : base(
        new object[] { styles.MelraniaSymbolStyle.Solid, styles.MelraniaSymbolStyle.Shadowed },
        new string[] { Resources.MelraniaSymbolStyle_Solid, Resources.MelraniaSymbolStyle_Shadowed })
    {
    }
  }
}
