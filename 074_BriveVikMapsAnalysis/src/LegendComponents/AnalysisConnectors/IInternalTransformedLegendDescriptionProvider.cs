/*
 * Builds a legend description of a type the caller picks, under the given legend requirements.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
	public interface IInternalTransformedLegendDescriptionProvider
	{
		ILegendDescription GetLegendDescription(
			DescriptionType type,
			LegendDescriptionRequirements requirements
		);
	}
}
