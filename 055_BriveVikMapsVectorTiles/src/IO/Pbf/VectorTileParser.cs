/*
 * Reads a whole protobuf tile from the stream and maps each layer and its features into the
 * internal model, keeping their order. Each feature is parsed with its layer's key and value
 * tables and extent, then linked back to its VectorTileLayer.
 */
using System.Collections.Generic;
using System.IO;
using BriveVik.Maps.VectorTiles.IO.Model;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using ProtoBuf;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Pbf
{
    static class VectorTileParser
    {
        public static List<VectorTileLayer> Parse(Stream stream)
        {
            // Rewinds before reading, so the stream must be seekable; setting Position on a
            // non-seekable stream throws NotSupportedException.
            stream.Position = 0;

            var tile = Serializer.Deserialize<Tile>(stream);
            var layers = new List<VectorTileLayer>();
            foreach (var layer in tile.Layers)
            {
                uint extent = layer.Extent; // always present

                var lyr = new VectorTileLayer();

                lyr.Name = layer.Name;
                lyr.Version = layer.Version;
                lyr.Extent = layer.Extent;

                var features = new List<IVectorTileFeature>();
                lyr.VectorTileFeatures = features;
                foreach (var field in layer.Features)
                {
                    var feature = FeatureParser.Parse(field, layer.Keys, layer.Values, extent);
                    feature.Layer = lyr;
                    features.Add(feature);
                }
                layers.Add(lyr);
            }
            return layers;
        }
    }
}
