/*
 * Pairs the two free-object matching options with display texts for the converter base; the ID
 * text comes from resources, the name text is literal.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    public class FreeObjectMatchingOptionenTypeConverter : KlartextTypeConverter
    {
        public FreeObjectMatchingOptionenTypeConverter()
            : base(
                new object[] { FreeObjectMatchingOptionen.MatchByID, FreeObjectMatchingOptionen.MatchByName },
                new string[] { MelraniaCommand_Resources.FreeObjectMatchingOptionenTypeConverter_Nummer, "Name" })
        {
        }
    }
}
