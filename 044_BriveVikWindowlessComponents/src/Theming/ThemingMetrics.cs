namespace BriveVik.WindowlessComponents.Theming
{
	/// <summary>
	/// Chooses whether theme metrics are read for layout or for output.
	/// </summary>
	public enum ThemingMetrics
	{
		Layout,
		Output,
		/// <summary>
		/// Neither layout nor output metrics: a theme applied only to find out the space it needs
		/// beforehand.
		/// </summary>
		None,
		/// <summary>
		/// As None, for a component that scales its theme's sizes to its own view (the Boston-Grid-Tableau's matrix).
		/// </summary>
		NoneScaled,
	}
}
