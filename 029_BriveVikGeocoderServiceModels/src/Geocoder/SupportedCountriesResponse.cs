/*
 * Lists supported countries as strings, and the list starts empty rather than null, so callers can
 * add to it without a check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class SupportedCountriesResponse
	{
		/// <summary>
		/// All supported countries
		/// </summary>
		[DataMember]
		public List<string> SupportedCountries { get; set; } = new List<string>();
	}
}
