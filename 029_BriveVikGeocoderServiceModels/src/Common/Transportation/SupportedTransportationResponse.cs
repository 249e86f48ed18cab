/*
 * Lists the supported transport items, and XmlElement writes each item as a repeated element
 * directly under the response with no wrapping element.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Common.Transportation
{
	[DataContract]
	public class SupportedTransportationResponse
	{
		[XmlElement]
		[DataMember]
		public List<SupportedTransportationItem> SupportedTransportations { get; set; } = new List<SupportedTransportationItem>();
	}
}
