/*
 * Adds no members and inherits all behavior from the address-to-coordinate geocoder.
 */
using BriveVik.Maps.Providers.Geocoding;
using BriveVik.PTVConnector.Geocoding;

namespace BriveVik.PTVConnector.EM.CalculatedData
{
	public class EMAddressToLatLonGeocoder : AddressToLatLonGeocoder, IAdressGeocoder
	{
	}
}
