/*
 * Maps the two StreetHNrModes values to localized display texts through KlartextTypeConverter,
 * pairing values and texts by array position; Instance is a shared converter.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.Geocoding.AdressGeocoding
{
    public class StreetHNrModesConverter : KlartextTypeConverter
    {
        public StreetHNrModesConverter()
            : base(new object[] { StreetHNrModes.Combined, StreetHNrModes.Separated }, new[] { AdressGeocoding_Resources.StreetHNrModesCombined, AdressGeocoding_Resources.StreetHNrModesSeparated })
        {
        }

        public static StreetHNrModesConverter Instance { get; private set; } = new StreetHNrModesConverter();
    }
}
