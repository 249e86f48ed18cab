/*
 * Represents several line strings that serialize together as a three-level "coordinates" array,
 * handing each element to LineString for conversion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson;

namespace BriveVik.Services.GeoJson
{
    [DataContract]
    public class MultiLineString : GeometryBase
    {
        public MultiLineString()
        {
            Type = "MultiLineString";
        }

        #region XmlElements

        [DataMember(IsRequired = true, Name = "coordinates")]
        public double[][][] ArrayCoordinates
        {
            get
            {
                // Always returns an array and never null: it is empty when LineStrings is null or
                // empty.
                var lstPolygons = new List<double[][]>();
                if (LineStrings != null)
                {
                    lstPolygons.AddRange(LineStrings.Select(_p => _p.ArrayCoordinates));
                }
                return lstPolygons.ToArray();
            }
            set
            {
                // A null array leaves the current LineStrings untouched, and by default that is an
                // empty list. Any other value replaces the list entirely, and a null inner element
                // yields a line string with null Coordinates.
                if (value == null)
                {
                    return;
                }

                LineStrings = new List<LineString>();
                foreach (var item in value)
                {
                    var p = new LineString {ArrayCoordinates = item};
                    LineStrings.Add(p);
                }
            }
        }

        #endregion

        #region ClrProperties

        [XmlIgnore, IgnoreDataMember]
        public List<LineString> LineStrings { get; set; } = new List<LineString>();

        #endregion
    }
}
