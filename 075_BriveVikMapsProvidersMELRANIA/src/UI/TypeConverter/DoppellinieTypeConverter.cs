/*
 * Shows the byte values 0, 1 and 2 under resource display texts, in that order. The same three
 * values select the previews in DoppellinieDrawSign.
 */
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter
{
  public class DoppellinieTypeConverter : KlartextTypeConverter
  {
    public DoppellinieTypeConverter()
      : base(
        new object[] { (byte)0, (byte)1, (byte)2 },
        new string[] { Resources.Einfachlinie, Resources.LinieMitFettemRand, Resources.LinieMitDuennemRand })
    {
    }
  }
}
