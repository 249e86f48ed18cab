using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.Properties;

namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
    /// <summary>
    /// Klartext fuer die Bindung eines Gebietstextes an seinen Punkt: 0 ist ohne Bindung, 1 bis 9 die
    /// Lage des Punktes zum Text zeilenweise von links oben bis rechts unten.
    /// </summary>
    public class BindungConverter : KlartextTypeConverter
    {
        public BindungConverter()
            : base(
                new object[] { (byte)0, (byte)1, (byte)2, (byte)3, (byte)4, (byte)5, (byte)6, (byte)7, (byte)8, (byte)9 },
                new string[] { Resources.OhneBindung, Resources.LinksOben, Resources.Oben, Resources.RechtsOben,
                               Resources.Links, Resources.Zentriert, Resources.Rechts,
                               Resources.LinksUnten, Resources.Unten, Resources.RechtsUnten })
        {
        }
    }
}
