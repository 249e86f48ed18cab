/*
 * TopoJSON GeometryCollection for one exported layer; ConstantType serializes under the JSON name
 * type.
 */
using System.Text.Json.Serialization;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

    public class Layer
    {
        public Layer()
        {
            ConstantType = "GeometryCollection";
        }

        [JsonPropertyName("type")]
        public string ConstantType { get; internal set; }

        public Geometry[] geometries { get; internal set; }
    }
