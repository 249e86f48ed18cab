using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models
{
    /// <summary>
    /// The landing page of a service (OGC API Common): its links lead to the collections ("data"),
    /// the conformance declaration and the API description.
    /// </summary>
    public class Root
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public List<Link> Links { get; set; } = new List<Link>();
    }

    /// <summary>
    /// One entry of a /collections document. Path, VersionText and MapTitle are the service's own
    /// additions; they place the collection in the browse tree.
    /// </summary>
    public class BaseCollection
    {
        public string Id { get; set; }
        public string Title { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Description { get; set; }
        public List<Link> Links { get; set; } = new List<Link>();
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Extent Extent { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Path { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string VersionText { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string MapTitle { get; set; }
    }

    /// <summary>
    /// A feature collection (OGC API Features) with the styles and layer hints the service adds.
    /// </summary>
    public class FeatureCollection : BaseCollection
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string LayerTitle { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Usage { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public int? ElementCount { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public ScaleDenominator ScaleDenominator { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public int? ZOrder { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Attribution { get; set; }
        public List<Style> Styles { get; set; } = new List<Style>();
    }

    /// <summary>
    /// The /collections document of a features service.
    /// </summary>
    public class FeatureCollections
    {
        public List<FeatureCollection> Collections { get; set; } = new List<FeatureCollection>();
        public List<Link> Links { get; set; } = new List<Link>();
    }

    /// <summary>
    /// The /collections document of a tiles service. A landing page read at this address has links
    /// but no collections.
    /// </summary>
    public class TilesCollections
    {
        public List<BaseCollection> Collections { get; set; } = new List<BaseCollection>();
        public List<Link> Links { get; set; } = new List<Link>();
    }

    public class Extent
    {
        public SpatialExtent Spatial { get; set; }
    }

    /// <summary>
    /// Bounding boxes as minX,minY,maxX,maxY (optionally with heights); the first box covers all
    /// others. Crs defaults to CRS84 (longitude/latitude).
    /// </summary>
    public class SpatialExtent
    {
        public double[][] Bbox { get; set; }
        public string Crs { get; set; } = "http://www.opengis.net/def/crs/OGC/1.3/CRS84";
    }

    /// <summary>
    /// The scale range in which a layer is shown; null means no limit.
    /// </summary>
    public class ScaleDenominator
    {
        public double? Min { get; set; }
        public double? Max { get; set; }
    }

    /// <summary>
    /// A style offered for a collection; each link gives it in one style format (SLD, SE, Mapbox).
    /// </summary>
    public class Style
    {
        public string Id { get; set; }
        public LocalizableString Title { get; set; }
        public List<Link> Links { get; set; } = new List<Link>();
    }
}
