using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
#pragma warning disable 1591

	/// <summary>
	/// Implementers can return to the legend builder an alternative description to the one passed to them. For instance, the values specified as key and base in an analysis, which are analysis parameters in most places, may be calculated
	/// from other parameters (lik log key and factor). In this specific example, the legend must not show these parameters as such, but the values the analysis is derived from.
	/// </summary>
	public interface IAlternateDescription
	{
		/// <summary>
		/// The args carry the description that would otherwise be shown.
		/// </summary>
		ILegendDescription GetAlternateLegendDescription(AlternateLegendDescriptionArgs args);

	}
}
