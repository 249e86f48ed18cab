/*
 * A read-only tile model that keeps the layer sequence it is given by reference, without copying
 * it.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;

namespace BriveVik.Maps.VectorTiles.IO.Model
{
    class VectorTile : IVectorTile
    {
        internal VectorTile(IEnumerable<IVectorTileLayer> layers)
        {
            Layers = layers;
        }

        public IEnumerable<IVectorTileLayer> Layers { get; private set; }
    }
}
