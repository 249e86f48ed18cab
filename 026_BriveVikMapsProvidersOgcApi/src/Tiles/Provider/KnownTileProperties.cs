/*
 * Holds string keys for tile properties: tile and physical zoom levels, column as X and row as Y.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public static class KnownTileProperties
  {
    public const string ZoomlevelTile = "ZTile";
    public const string ZoomlevelPhysical = "ZPhysical";
    public const string Column = "X";
    public const string Row = "Y";
  }
}
