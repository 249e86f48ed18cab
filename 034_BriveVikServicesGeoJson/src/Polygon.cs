/*
 * Represents a polygon as one border ring plus optional hole rings, serialized as a "coordinates"
 * array whose first ring is the border and whose remaining rings are holes. Each ring is a
 * LineString, so the pair-length check happens in Coordinate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson;

namespace BriveVik.Services.GeoJson
{
    [DataContract]
    public class Polygon : GeometryBase
    {
        public Polygon()
        {
            Type = "Polygon";
        }

        #region XmlElements

        [DataMember(IsRequired = true, Name = "coordinates")]
        public double[][][] ArrayCoordinates
        {
            get
            {
                // Without a border nothing is emitted, even if holes exist.
                if (Border == null)
                {
                    return null;
                }
                var lstPolygons = new List<double[][]> {Border.ArrayCoordinates};
                if (Holes != null)
                {
                    lstPolygons.AddRange(Holes.Select(_h => _h.ArrayCoordinates));
                }
                return lstPolygons.ToArray();
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                // For [[outer], [h1], [h2]] the border becomes outer and Holes becomes h1, h2. An
                // empty or null first ring leaves Border as it was, while Holes is always
                // replaced, possibly by an empty list.
                var firstElement = value.FirstOrDefault();
                if (firstElement != null)
                {
                    Border = new LineString
                    {
                        ArrayCoordinates = firstElement
                    };
                }

                Holes = new List<LineString>();
                foreach (var item in value.Skip(1))
                {
                    var p = new LineString {ArrayCoordinates = item};
                    Holes.Add(p);
                }
            }
        }

        #endregion

        #region ClrProperties

        [XmlIgnore, IgnoreDataMember]
        public LineString Border { get; set; }

        [XmlIgnore, IgnoreDataMember]
        public List<LineString> Holes { get; set; }

        #endregion
    }
}
