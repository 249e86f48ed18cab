/*
 * Contract for turning an address into an array of geocoding results.
 */
namespace BriveVik.Maps.Providers.Geocoding {
    public interface IAdressGeocoder {
        GeocodeResult[] Geocode(Address a);
    }
}
