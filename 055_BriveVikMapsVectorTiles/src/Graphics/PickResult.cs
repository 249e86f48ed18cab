using BriveVik.Geometry;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.Graphics.Internal;

namespace BriveVik.Maps.VectorTiles.Graphics
{
    /// <summary>
    /// One feature found under a picked point.
    /// </summary>
    public class PickResult
    {
        public IVectorTileFeature Feature { get; set; }

        public IVectorTileLayer Layer { get; set; }

        public string MatchedStyle { get; set; }

        /// <summary>
        /// The area (in image pixels) a style was responsive to.
        /// Useful for highlighting features.
        /// </summary>
        public PolyPolygonF SensitiveArea { get; set; }

        /// <summary>
        /// Info on how to transform coordinates from tile pixel space to destination space
        /// </summary>
        public VectorTileFeatureConversion.CoordinateTransformation TileToOutputTransform { get; set; }
    }
}
