/*
 * Holds the geometry type name that each derived constructor sets, written as an XML attribute and
 * a required data member.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson;

namespace BriveVik.Services.GeoJson
{
    [DataContract]
    public class GeometryBase
    {
        [XmlAttribute, DataMember(IsRequired = true)]
        public string Type { get; set; }
    }
}
