/*
 * Builds one VectorTileFeature by decoding the feature's geometry commands and resolving its tags
 * against the layer's key and value tables. The layer extent is copied onto the feature.
 */
using System.Collections.Generic;
using System.Globalization;
using Mapbox.Vector.Tile;

namespace Mapbox.Vector.Tile
{
    public static class FeatureParser
    {
        public static VectorTileFeature Parse( Tile.Feature feature, List<string> keys, List<Tile.Value> values, uint extent )
        {
            var vtf = new VectorTileFeature();

            ulong id = feature.Id;

            var geometry = GeometryParser.ParseGeometry( feature.Geometry, feature.Type );

            vtf.GeometryType = feature.Type;
            vtf.Geometry = geometry;
            vtf.Extent = extent;
            // The numeric id is formatted with the invariant culture, so the string is plain
            // decimal digits regardless of the thread's culture.
            vtf.Id = id.ToString( CultureInfo.InvariantCulture );
            vtf.Attributes = AttributesParser.Parse( keys, values, feature.Tags );

            return vtf;
        }
    }
}
