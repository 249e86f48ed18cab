namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  /// <summary>
  /// Tells raster image tiles apart from vector tiles.
  /// </summary>
  public enum TileFormats
  {
    Raster,
    Vector,
    /// <summary>
    /// No format given explicitly.
    /// </summary>
    NotSet
  }
}
