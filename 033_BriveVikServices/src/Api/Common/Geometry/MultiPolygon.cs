/*
 * A set of polygons serialized as a four-level array, with one three-level entry per polygon
 * produced by Polygon's own conversion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Common.Geometry;

[DataContract]
public class MultiPolygon : GeometryBase
{
    public MultiPolygon()
    {
        Type = "MultiPolygon";
    }

    [XmlIgnore]
    [IgnoreDataMember]
    public List<Polygon>? Polygons { get; set; }

    [DataMember(IsRequired = true, Name = "coordinates")]
    public double[][][][] ArrayCoordinates
    {
        // Never returns null: with no polygons the result is an empty array.
        get
        {
            List<double[][][]> doubleArrayList = [];
            if (Polygons != null)
            {
                doubleArrayList.AddRange(Polygons.Select(_p => _p.ArrayCoordinates!));
            }

            return [.. doubleArrayList];
        }
        set
        {
            // A null value leaves Polygons as they were; any other value replaces the whole list.
            if (value == null)
            {
                return;
            }

            Polygons = [];
            foreach (var val in value)
            {
                var polygon = new Polygon();
                polygon.ArrayCoordinates = val;
                Polygons.Add(polygon);
            }
        }
    }
}
