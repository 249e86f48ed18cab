/*
 * Serializable TopoJSON Polygon object holding an id, optional properties and arcs, with one ring
 * of signed arc indices per entry.
 */
using System.Text.Json.Serialization;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

public class GeometryProperties
{
    public string name;
    public int[] anchor;
    public int gd;
    public int td;
}

public class Geometry
{
    /// <summary>
    /// The type is fixed to Polygon whatever the ring count.
    /// </summary>
    public Geometry(string id, int[][] grenzIndices)
    {
        ConstantType = "Polygon";
        this.id = id;
        arcs = grenzIndices;
    }

    [JsonPropertyName("type")]
    public string ConstantType { get; internal set; }
    public string id;
    public GeometryProperties properties;
    public int[][] arcs;
}
