/*
 * Feature geometry kinds with explicit integer values, so Unknown is the default value.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles
{
  public enum GeometryType
  {
    Unknown = 0,
    Point = 1,
    LineString = 2,
    Polygon = 3,
  }
}
