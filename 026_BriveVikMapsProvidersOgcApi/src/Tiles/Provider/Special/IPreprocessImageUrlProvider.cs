namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider.Special
{
  public interface IPreprocessImageUrlProvider
  {
    /// <summary>
    /// Call before GetImageUrl to check whether this provider handles the URL.
    /// </summary>
    bool WouldHandleUrl( string serviceUrl );
    string GetImageUrl( string serviceUrl, IGeographicRasterImageProvider provider );
    string GetCopyright( int zoomLevel, float lat, float lon );
  }
}
