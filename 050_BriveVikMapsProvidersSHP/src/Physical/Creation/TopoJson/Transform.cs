/*
 * TopoJSON quantization transform: a position decodes as q * scale + translate, defaulting to
 * identity.
 */
using System.Text.Json.Serialization;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;

public class Transform
{
    public float[] scale = [1, 1];
    public float[] translate = new float[2];

}
