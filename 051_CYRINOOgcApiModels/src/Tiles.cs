using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models
{
    /// <summary>
    /// The list of tile sets of a collection (OGC API Tiles, /tiles).
    /// </summary>
    public class TileSets
    {
        [JsonPropertyName("tilesets")]
        public List<TileSet> Sets { get; set; } = new List<TileSet>();
        public List<Link> Links { get; set; } = new List<Link>();
    }

    /// <summary>
    /// A tile set; in the list only title, data type, tile matrix set and links are given, the
    /// tile set's own document (its "self" link) adds the limits of each tile matrix.
    /// </summary>
    public class TileSet
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Title { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string DataType { get; set; }
        [JsonPropertyName("tileMatrixSetURI")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string TileMatrixSetUri { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<TileMatrixSetLimits> TileMatrixSetLimits { get; set; }
        public List<Link> Links { get; set; } = new List<Link>();
    }

    /// <summary>
    /// The tile rows and columns present in one tile matrix (zoom level) of a tile set.
    /// </summary>
    public class TileMatrixSetLimits
    {
        public string TileMatrix { get; set; }
        public int MinTileRow { get; set; }
        public int MaxTileRow { get; set; }
        public int MinTileCol { get; set; }
        public int MaxTileCol { get; set; }
    }
}
