/*
 * Holds the hits for a single-line query; data contracts name the list queryresults, and XML
 * writes each hit as a repeated QueryResult element.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class SinglelineGeocodeResponse
	{
		[DataMember(Name = "queryresults")]
		[XmlElement(ElementName = "QueryResult")]
		public List<GeocoderResponseResultItem> Items { get; set; } = new List<GeocoderResponseResultItem>();
	}
}
