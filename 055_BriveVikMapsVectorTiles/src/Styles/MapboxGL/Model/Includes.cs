using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// ReSharper disable InconsistentNaming

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    /// <summary>
    /// With no converter on this enum, the EnumMember name only matters to a serializer set up for
    /// it elsewhere.
    /// </summary>
    public enum MapBoxStyleTypes
    {
        Symbol,
        Fill,
        Line,
        Circle,
        Heatmap,
        [EnumMember(Value = "fill-extrusion")]
        FillExtrusion,
        Raster,
        Hillshade,
        Background,

        // Sky is not really a supported type, but mapbox returns it
        Sky,
    }

    /// <summary>
    /// Serialized as strings; LineCenter maps to "line-center".
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Placements
    {
        Point,
        Line,
        [EnumMember(Value = "line-center")]
        LineCenter,
    }
}
