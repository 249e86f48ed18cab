/*
 * Single-line geocoding results, named queryresults in data contracts and written as repeated
 * QueryResult elements in XML.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

[DataContract]
public class SinglelineGeocodeResponse
{
    [DataMember(Name = "queryresults")]
    [XmlElement(ElementName = "QueryResult")]
    public List<GeocoderResponseResultItem> Items { get; set; } = [];
}
