/*
 * Describes a free-text geocoding request: a required query of up to 1024 characters, an optional
 * licence, country, default country and provider, and up to 30 results.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class SinglelineGeocodeRequest : IGeocodeCountry, IGeocodeDefaultCountry
	{
		[DataMember]
		[XmlAttribute]
		[MaxLength(255)]
		public string License { get; set; }

		/// <summary>The address to geocode</summary>
		[DataMember(IsRequired = true)]
		[XmlAttribute]
		[Required]
		[MaxLength(1024)]
		public string Query { get; set; }

		[DataMember]
		[XmlAttribute]
		[MaxLength(255)]
		public string Country { get; set; }

		/// <summary>
		/// Unlike in the reverse request, this is public here, so it is serialised and implements
		/// IGeocodeDefaultCountry implicitly.
		/// </summary>
		[DataMember]
		[XmlAttribute]
		[MaxLength(255)]
		public string DefaultCountry { get; set; }

		[DataMember]
		[XmlAttribute]
		[MaxLength(255)]
		public string Provider { get; set; }

		/// <summary>
		/// Maximum number of results. Default 1.
		/// </summary>
		[DataMember]
		[XmlAttribute]
		[Range(0, 30)]
		public int MaxResults { get; set; } = 1;
	}
}
