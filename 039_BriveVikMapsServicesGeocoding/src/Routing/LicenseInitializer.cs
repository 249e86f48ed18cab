namespace BriveVik.Maps.Services
{
	/// <summary>
	/// Licence id and provider name a service calculation sends with each request; the application
	/// supplies them through a factory at start (RouteCalculation.LicenseInitializer).
	/// </summary>
	public class LicenseInitializer
	{
		public string LicenseId { get; set; }

		public string ProviderName { get; set; }
	}
}
