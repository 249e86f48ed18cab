/*
 * Returns a status together with the reverse geocoding hits found for a request.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class ReverseGeocodeResponse
	{
		#region Properties

		[DataMember]
		[XmlAttribute]
		public GeocoderStatus Status { get; set; }

		/// <summary>
		/// Data contracts name this list queryresults, while XML writes each hit as a repeated
		/// QueryResult element.
		/// </summary>
		[DataMember(Name = "queryresults")]
		[XmlElement(ElementName = "QueryResult")]
		public List<ReverseGeocodeResponseResultItem> Items { get; set; } = new List<ReverseGeocodeResponseResultItem>();

		#endregion
	}
}
