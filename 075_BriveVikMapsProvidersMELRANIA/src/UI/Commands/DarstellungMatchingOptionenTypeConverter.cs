/*
 * Gives the shared converter base the two Darstellung matching options with their texts from the
 * command resources; when adding an option, extend both arrays at the same index.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    public class DarstellungMatchingOptionenTypeConverter : KlartextTypeConverter
    {
        public DarstellungMatchingOptionenTypeConverter()
            : base(
                new object[] { DarstellungMatchingOptionen.AnalogUebertragen, DarstellungMatchingOptionen.Fehlerdarstellung },
                new string[] { MelraniaCommand_Resources.DarstellungMatchingOptionenTypeConverter_AnalogUebertragen, MelraniaCommand_Resources.DarstellungMatchingOptionenTypeConverter_Fehlerdarstellung })
        {
        }
    }
}
