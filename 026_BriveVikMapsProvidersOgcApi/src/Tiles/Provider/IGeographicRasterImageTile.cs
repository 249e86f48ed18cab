/*
 * Describes one raster tile by key, state, corner coordinates and source payload, plus its zoom,
 * row and column indices.
 */
using System;

using BriveVik.Maps.Providers.OgcApi.Common;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public interface IGeographicRasterImageTile
  {
    String Key { get; }
    TileStates TileState { get; }
    GeoImageCorners ImageCorners { get; }
    ITileSource TileSource { get; }
    Int32 Zoom { get; }
    Int32 Row { get; }
    Int32 Column { get; }
  }
}
