/*
 * Represents an ordered list of coordinates that serializes as a nested "coordinates" array of [X,
 * Y] pairs, converting between that array form and Coordinate objects in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson;

namespace BriveVik.Services.GeoJson
{
    [DataContract]
    public class LineString : GeometryBase
    {
        public LineString()
        {
            Type = "LineString";
        }

        #region XmlElements

        [DataMember(IsRequired = true, Name = "coordinates")]
        public double[][] ArrayCoordinates
        {
            get { return Coordinates?.Select(_c => _c.ArrayCoordinates).ToArray(); }
            set
            {
                // Null maps to null Coordinates, and the getter then returns null too. Each inner
                // pair goes through the Coordinate setter, so a pair of any length but two throws.
                if (value == null)
                {
                    Coordinates = null;
                    return;
                }

                Coordinates = new List<Coordinate>();
                foreach (var item in value)
                {
                    var c = new Coordinate {ArrayCoordinates = item};
                    Coordinates.Add(c);
                }
            }
        }

        #endregion

        #region ClrProperties

        [XmlIgnore, IgnoreDataMember]
        public List<Coordinate> Coordinates { get; set; }

        #endregion
    }
}
