#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.PropertyPages
{
	public enum CombinedVisibilityModes
	{
		Hidden,
		Visible,
		/// <summary>
		/// Visibility follows the visibility of the linked analysis.
		/// </summary>
		FollowsAnalysis,

		// Names the tree view uses for the values above.
		ShowAlways = Visible,
		ShowAllwaysExceptNoData = FollowsAnalysis,
	}
}
