using System;
using System.IO;

using BriveVik.Maps.Providers.Geocoding;

namespace BriveVik.PTVConnector.Geocoding
{
	/// <summary>
	/// Geocodes addresses against a local PTV map set (the map .ini file in DataSource) through the
	/// PTV map engine. The engine (the KERNELLib ActiveX) is a Windows COM component that does not
	/// exist here, so each call fails with a NotSupportedException naming the map set; the
	/// geocoding column reports that like any other geocoder failure.
	/// </summary>
	public class AddressToLatLonGeocoder : IAdressGeocoder
	{
		/// <summary>Path of the PTV map set (.ini) used for geocoding.</summary>
		public string DataSource { get; set; }

		/// <summary>Only accept results whose postal code matches exactly.</summary>
		public bool ExactPLZ { get; set; }

		public GeocodeResult[] Geocode(Address a)
		{
			if (DataSource == null)
			{
				throw new InvalidOperationException("DataSource == null");
			}
			if (!File.Exists(DataSource))
			{
				throw new FileNotFoundException("PTV map set not found.", DataSource);
			}

			throw new NotSupportedException("The PTV map engine needed to geocode with the map set '" + DataSource + "' is not available on this system.");
		}
	}
}
