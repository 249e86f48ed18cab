/*
 * Contract for a raster tile provider: it computes a zoom level and tile results from request
 * arguments, reports tiles through the TileAvailable callback, and offers fetch, draw and
 * cache-clearing hooks.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public interface IGeographicRasterImageProvider : IHasDrawingFactory
  {
    IEnumerable<TileResult> GetTiles( GetTilesArgs args, bool checkDownload = false );
    Zoom CalcZoomlevel( GetTilesArgs args );
    void BeginGetTiles();
    Action<object, TileAvailableEventArgs> TileAvailable { get; set; }
    void BeginDrawTiles();
    void EndDrawTiles();
    void ClearCache();
  }
}
