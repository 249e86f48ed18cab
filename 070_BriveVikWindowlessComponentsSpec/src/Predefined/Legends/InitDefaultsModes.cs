namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Selects how much InitDefaults fills in.
	/// </summary>
	public enum InitDefaultsModes
	{
		Default,
		Minimal,
		// Other names the callers use for the values above.
		Visible = Default,
		UseLegendDescription = Default,
		WithoutLegendEntries = Minimal
	}
}
