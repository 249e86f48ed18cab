/*
 * Offers the three MelraniaTextStyle values, Solid, Shadowed and Halo, for property editing. Each
 * value is paired by position with its resource display text.
 */
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.Styles;
using styles = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter
{
  public class MelraniaTextStyleConverter : KlartextTypeConverter
  {
    public MelraniaTextStyleConverter()
      : base(
        new object[] { styles.MelraniaTextStyle.Solid, styles.MelraniaTextStyle.Shadowed, styles.MelraniaTextStyle.Halo },
        new string[] { Resources.MelraniaTextStyleConverter_Solid, Resources.MelraniaTextStyleConverter_Shadow, Resources.MelraniaTextStyleConverter_Halo })
    {
    }
  }
}
