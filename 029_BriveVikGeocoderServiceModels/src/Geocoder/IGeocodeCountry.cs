namespace BriveVik.GeocoderService.Models.Geocoder
{
	/// <summary>
	/// IGeocodeCountry is an interface for DTOs. The property Provider will
	/// specify one of the geocoding services provided. Country is the
	/// optional ISO country code (at country level) that the result should
	/// be limited to.
	/// </summary>
	public interface IGeocodeCountry
	{
		/// <summary>
		/// Country specifies an alpha-3 codes that the geocoder will be
		/// limited to. Multiple codes separated by commas without space.
		/// </summary>
		string Country { get; set; }

		/// <summary>
		/// Provider specifies the geocoding service to use. If left blank,
		/// the default service will be chosen.
		/// </summary>
		string Provider { get; set; }
	}
}
