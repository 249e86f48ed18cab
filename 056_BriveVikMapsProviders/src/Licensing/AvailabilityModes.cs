namespace BriveVik.Maps.Providers.Licensing
{
	/// <summary>
	/// Licensing status of a provider.
	/// </summary>
	public enum AvailabilityModes
	{
		AlwaysAvailable,
		SpecialLicenseRequired,
		AlwaysAvailableHidden,

		// Names the formats use: free formats, and the licence levels (products) a format needs.
		Free = AlwaysAvailable,
		FREEWARE_AVAILABLE = AlwaysAvailable,
		Basic = 10,
		Core = 11,
		ZoomIn = 12,
		Object = 13
	}
}
