/*
 * Describes a named vector tile layer with a feature list, an extent and a version number.
 */
using System.Collections.Generic;

using BriveVik.Maps.Providers.OgcApi.Common;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles
{
  public interface IVectorTileLayer
  {
    IList<IVectorTileFeature> VectorTileFeatures { get; }
    string Name { get; }
    uint Extent { get; }
    uint Version { get; }
  }
}
