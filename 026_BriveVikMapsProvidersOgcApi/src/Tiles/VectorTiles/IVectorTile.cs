/*
 * Represents a vector tile solely as an enumerable sequence of its layers.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles
{
  public interface IVectorTile
  {
    IEnumerable<IVectorTileLayer> Layers { get; }
  }
}
