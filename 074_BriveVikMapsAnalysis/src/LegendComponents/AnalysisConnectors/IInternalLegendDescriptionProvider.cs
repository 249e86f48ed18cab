/*
 * Supplies a legend description: tells whether an edited feature is supported, which description
 * type it gives, and builds the description for given requirements.
 */
using BriveVik.Classify;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
	public interface IInternalLegendDescriptionProvider
	{
		bool IsSupported(EditedFeature ef);
		DescriptionType GetLegendDescriptionType();
		ILegendDescription GetLegendDescription(LegendDescriptionRequirements requirements);
	}
}
