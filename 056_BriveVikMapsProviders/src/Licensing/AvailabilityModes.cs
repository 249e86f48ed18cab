namespace BriveVik.Maps.Providers.Licensing
{
	/// <summary>
	/// Licensing status of a provider.
	/// </summary>
	public enum AvailabilityModes
	{
		AlwaysAvailable,
		SpecialLicenseRequired,
		AlwaysAvailableHidden
	}
}
