/*
 * Associates a name with a tile system definition.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems
{
  public class PredefinedWmtsTileSystems
  {
    public string Name { get; set; }

    public Tiles.TileSystem TileSystem { get; set; }
  }

}
