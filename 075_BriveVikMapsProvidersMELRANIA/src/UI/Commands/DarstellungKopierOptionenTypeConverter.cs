/*
 * Hands the shared converter base the two Darstellung copy options and their resource texts,
 * listed in matching order so each text sits at its value's position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
{
    public class DarstellungKopierOptionenTypeConverter : KlartextTypeConverter
    {
        public DarstellungKopierOptionenTypeConverter()
            : base(
                new object[] { DarstellungKopierOptionen.ImmerKopieren, DarstellungKopierOptionen.VorhandeneUeberBezeichnungMatchen },
                new string[] { MelraniaCommand_Resources.DarstellungKopierOptionen_ImmerKopieren, MelraniaCommand_Resources.DarstellungKopierOptionen_VorhandeneUeberBezeichnungMatchen })
        {
        }
    }
}
