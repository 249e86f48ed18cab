namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems.Special
{
	public interface IPreprocessImageUrlProvider
	{
		bool WouldHandleUrl(string serviceUrl);
		/// <summary>
		/// Turns a service URL that WouldHandleUrl accepted into a concrete image address.
		/// </summary>
		string GetImageUrl(string serviceUrl, IGeographicRasterImageProvider provider);
		string GetCopyright(int zoomLevel, float lat, float lon);
	}
}
