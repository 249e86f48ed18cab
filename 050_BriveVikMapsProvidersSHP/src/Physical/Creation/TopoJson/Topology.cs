using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

/// <summary>
/// Root object serialized to the topology file; arcs are shared by all layers and referenced by
/// index.
/// </summary>
public class Topology
{
    public Topology()
    {
        transform = new Transform();
        ConstantType = "Topology";
    }

    //JsonPropertyName verhindert das der .Net Serializer ausschließlich auf die Propertynamen achtet und auf ihn vertraut.
    [JsonPropertyName("type")]
    public string ConstantType { get; internal set; }
    /// <summary>
    /// One entry per exported layer, keyed by the layer's string form.
    /// </summary>
    public Dictionary<string, Layer> objects { get; internal set; } = new Dictionary<string, Layer>();
    public Transform transform { get; internal set; }

    public int[][][] arcs { get; set; }
}
