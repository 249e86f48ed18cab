/*
 * Serializable latitude and longitude pair stored as single-precision floats, both zero by
 * default.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo;

[DataContract]
public class Coordinate {
    [DataMember]
    public float Latitude { get; set; }
    [DataMember]
    public float Longitude { get; set; }
}
