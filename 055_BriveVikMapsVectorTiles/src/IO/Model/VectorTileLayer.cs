/*
 * A mutable model of one tile layer: its name, extent, version and features.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;

namespace BriveVik.Maps.VectorTiles.IO.Model
{
    class VectorTileLayer : IVectorTileLayer
    {
        internal VectorTileLayer()
        {
        }

        /// <summary>
        /// Starts as an empty list, so a new layer enumerates as empty rather than null.
        /// </summary>
        public IList<IVectorTileFeature> VectorTileFeatures { get; set; } =
            new List<IVectorTileFeature>();

        public string Name { get; set; }
        public uint Extent { get; set; }
        public uint Version { get; set; }
    }
}
