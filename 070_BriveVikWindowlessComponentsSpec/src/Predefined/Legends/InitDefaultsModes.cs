namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Selects how much InitDefaults fills in.
	/// </summary>
	public enum InitDefaultsModes
	{
		Default,
		Minimal
	}
}
