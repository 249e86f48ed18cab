/*
 * Base of every geometry type, carrying the required type tag that each subclass sets.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Common.Geometry;

[DataContract]
public class GeometryBase
{
    [DataMember(IsRequired = true)]
    [XmlAttribute()]
    public string? Type { get; set; }
}
