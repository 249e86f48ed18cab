/*
 * Converts one protobuf feature into a VectorTileFeature. Geometry and bounds come from
 * GeometryParser, the geometry type is mapped from the feature type, and the id is copied.
 * Attributes are resolved through AttributesParser against the layer-wide keys and values lists
 * that every feature of the layer shares.
 */
using System;
using System.Collections.Generic;

using BriveVik.Maps.VectorTiles.IO.Model;
using Tile = Mapbox.Vector.Tile.Tile;

#pragma warning disable CS0612 // Type or member is obsolete

namespace BriveVik.Maps.VectorTiles.IO.Pbf
{
    static class FeatureParser
    {
        public static VectorTileFeature Parse(Tile.Feature feature, List<string> keys, List<Tile.Value> values, uint extent)
        {
            var vectorTileFeature = new VectorTileFeature();

            GeometryParser.ParseGeometryResult geometryTypeResult = GeometryParser.ParseGeometry(feature.Geometry, feature.Type);

            vectorTileFeature.GeometryType = VectorTileFeature.ToGeometryType(feature.Type);
            vectorTileFeature.Geometry = geometryTypeResult.Geometry;
            vectorTileFeature.Bounds = geometryTypeResult.Bounds;

            vectorTileFeature.Id = feature.Id;

            vectorTileFeature.Attributes = AttributesParser.Parse(keys, values, feature.Tags);

            return vectorTileFeature;
        }
    }
}
