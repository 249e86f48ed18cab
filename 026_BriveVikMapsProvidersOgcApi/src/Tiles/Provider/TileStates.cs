/*
 * Lists a tile's possible states: unavailable, available, replacement available or in error.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public enum TileStates
  {
    Unavailable,
    Available,
    ReplacementAvailable,
    InError
  }
}
