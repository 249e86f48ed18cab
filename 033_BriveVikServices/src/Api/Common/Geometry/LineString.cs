/*
 * An ordered list of coordinates, serialized as an array of two-number arrays and converted in
 * both directions through each Coordinate's own array property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Common.Geometry;

[DataContract]
public class LineString : GeometryBase
{
    public LineString()
    {
        Type = "LineString";
    }

    [XmlIgnore]
    [IgnoreDataMember]
    public List<Coordinate>? Coordinates { get; set; }

    [DataMember(IsRequired = true, Name = "coordinates")]
    public double[][]? ArrayCoordinates
    {
        get =>
            Coordinates?.Select(_c => _c.ArrayCoordinates!).ToArray();
        // Null clears the list; otherwise each inner array becomes a new Coordinate, so a non-null
        // pair whose length is not two throws.
        set
        {
            if (value == null)
            {
                Coordinates = null;
                return;
            }

            Coordinates = [];
            foreach (var val in value)
            {
                var coordinate = new Coordinate();
                coordinate.ArrayCoordinates = val;
                Coordinates.Add(coordinate);
            }
        }
    }
}
