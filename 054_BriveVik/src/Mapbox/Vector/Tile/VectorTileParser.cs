/*
 * Reads an entire tile from the stream with protobuf-net, then converts each layer in order. Every
 * feature is parsed against its own layer's key and value tables and extent, so layers never share
 * lookups.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace Mapbox.Vector.Tile
{
	public static class VectorTileParser
	{
		public static List<VectorTileLayer> Parse( Stream stream )
		{
			// The whole stream is deserialized before any layer is converted, so a malformed tile
			// fails here and no partial result is returned.
			Tile t = Serializer.Deserialize<Tile>( stream );
            var tiles = new List<VectorTileLayer>();
            
            foreach( Tile.Layer layer in t.Layers )
            {
                uint extent = layer.Extent;

                VectorTileLayer sl = new VectorTileLayer();
                sl.Name = layer.Name;
                sl.Version = layer.Version;
                sl.Extent = layer.Extent;

                foreach( Tile.Feature feature in layer.Features )
                {
                    var vf = FeatureParser.Parse( feature, layer.Keys, layer.Values, extent );
                    sl.VectorTileFeatures.Add( vf );
                }

                tiles.Add( sl );
            }

            return tiles;
        }

	}
}
