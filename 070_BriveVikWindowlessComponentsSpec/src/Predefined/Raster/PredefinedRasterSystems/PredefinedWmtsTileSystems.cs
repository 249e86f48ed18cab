/*
 * Pairs a name with a TileSystem as a plain data holder.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems {
  public class PredefinedWmtsTileSystems {
    public string Name { get; set; }
    public TileSystem TileSystem { get; set; }
  }
}
