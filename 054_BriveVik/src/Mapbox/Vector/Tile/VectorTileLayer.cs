/*
 * Holds one decoded layer with its name, version, extent and features.
 */
using System.Collections.Generic;
using Mapbox.Vector.Tile;

namespace Mapbox.Vector.Tile
{
    public class VectorTileLayer
    {
        public VectorTileLayer()
        {
            // Starts with an empty feature list so the parser can add to it straight away.
            VectorTileFeatures = new List<VectorTileFeature>();
        }

        public List<VectorTileFeature> VectorTileFeatures { get; set; }

        public string Name { get; set; }

        public uint Version { get; set; }

        public uint Extent { get; set; }
    }
}
