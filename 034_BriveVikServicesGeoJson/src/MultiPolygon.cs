/*
 * Represents several polygons that serialize together as a four-level "coordinates" array,
 * converting each element through Polygon's own array property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriveVik.Services.GeoJson;

namespace BriveVik.Services.GeoJson
{
    [DataContract]
    public class MultiPolygon : GeometryBase
    {
        public MultiPolygon()
        {
            Type = "MultiPolygon";
        }

        #region XmlElements

        [DataMember(IsRequired = true, Name = "coordinates")]
        public double[][][][] ArrayCoordinates
        {
            get
            {
                // Returns an empty array rather than null when Polygons is null. A polygon without
                // a border contributes a null entry.
                var lstPolygons = new List<double[][][]>();
                if (Polygons != null)
                {
                    lstPolygons.AddRange(Polygons.Select(_p => _p.ArrayCoordinates));
                }
                return lstPolygons.ToArray();
            }
            set
            {
                // Null leaves Polygons unchanged. Otherwise the list is rebuilt, and a null inner
                // element gives a Polygon whose Border stays null.
                if (value == null)
                {
                    return;
                }

                Polygons = new List<Polygon>();
                foreach (var item in value)
                {
                    var p = new Polygon {ArrayCoordinates = item};
                    Polygons.Add(p);
                }
            }
        }

        #endregion

        #region ClrProperties

        [XmlIgnore, IgnoreDataMember]
        public List<Polygon> Polygons { get; set; } = new List<Polygon>();

        #endregion
    }
}
