namespace BriveVik.GeocoderService.Models.Geocoder
{
	/// <summary>
	/// IGeocodeDefaultCountry is an interface for DTOs. The property
	/// DefaultCountry will specify a ISO country code to search first.
	/// </summary>
	public interface IGeocodeDefaultCountry
	{
		/// <summary>
		/// DefaultCountry is an alpha-3 codes to search first, before any
		/// other result. Multiple codes separated by commas without space.
		/// </summary>
		string DefaultCountry { get; set; }
	}
}
