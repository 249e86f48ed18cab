namespace BriveVik.WindowlessComponents.Theming
{
	/// <summary>
	/// Chooses whether theme metrics are read for layout or for output.
	/// </summary>
	public enum ThemingMetrics
	{
		Layout,
		Output,
	}
}
