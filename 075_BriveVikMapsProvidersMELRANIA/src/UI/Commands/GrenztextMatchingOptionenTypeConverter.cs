/*
 * Pairs the three Grenztext matching options, by ID, by name and by nearest neighbour, with fixed
 * German display texts for the converter base, aligned by array position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    public class GrenztextMatchingOptionenTypeConverter : KlartextTypeConverter
    {
        public GrenztextMatchingOptionenTypeConverter()
            : base(
                new object[] { GrenztextMatchingOptionen.MatchByID, GrenztextMatchingOptionen.MatchByName, GrenztextMatchingOptionen.MatchByNearestNeighbour },
                new string[] { "Interne Nummer (Urkarte->Urkarte)", "Name", "Räumlich (nächstliegendes Grenzsegment)" })
        {
        }
    }
}
