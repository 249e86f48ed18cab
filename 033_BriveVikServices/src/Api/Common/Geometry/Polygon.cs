/*
 * A polygon made of one border ring and optional hole rings. It is serialized as a list of rings
 * in which the first ring is the border and the rest are holes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Common.Geometry;

[DataContract]
public class Polygon : GeometryBase
{
    public Polygon()
    {
        Type = "Polygon";
    }

    [XmlIgnore]
    [IgnoreDataMember]
    public LineString? Border { get; set; }

    [XmlIgnore]
    [IgnoreDataMember]
    public List<LineString>? Holes { get; set; }

    [DataMember(IsRequired = true, Name = "coordinates")]
    public double[][][]? ArrayCoordinates
    {
        get
        {
            // Without a border nothing is written, even if holes exist.
            if (Border == null)
            {
                return null;
            }

            List<double[][]> doubleArrayList = [];
            doubleArrayList.Add(Border.ArrayCoordinates!);
            if (Holes != null)
            {
                doubleArrayList.AddRange(Holes.Select(_h => _h.ArrayCoordinates!));
            }

            return [.. doubleArrayList];
        }
        set
        {
            // Null leaves border and holes unchanged. An empty array keeps the old border but
            // resets Holes to empty. With three rings, ring 0 becomes Border and rings 1 and 2
            // become Holes.
            if (value == null)
            {
                return;
            }

            var firstOrDefault = value.FirstOrDefault();
            if (firstOrDefault != null)
            {
                Border = new LineString();
                Border.ArrayCoordinates = firstOrDefault;
            }

            Holes = [];
            foreach (var val in value.Skip(1))
            {
                var lineString = new LineString();
                lineString.ArrayCoordinates = val;
                Holes.Add(lineString);
            }
        }
    }
}
