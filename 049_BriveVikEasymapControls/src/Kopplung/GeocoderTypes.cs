/*
 * Geocoder kinds: Unknown (0, the default value), by area, by location.
 */
using BriveVik.Easymap.Controls.Interfaces;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public enum GeocoderTypes : int
    {
        Unknown,
        GeocodeByArea,
        GeocodeByLocation
    }
}
