/*
 * Contract for a builder that fills a legend component from a legend description. Callers check
 * IsSupported for a description type and ask which requirements Rebuild or InitDefaults need
 * before calling them. Font and sort-order notifications come in, and RebuildRequired goes out.
 */
using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public interface ILegendBuilder
	{
		LegendComponent Legende { get; set; }

		bool IsSupported(DescriptionType legendDescriptionTypes);
		LegendDescriptionRequirements GetRebuildRequirements(DescriptionType legendDescriptionTypes);
		void Rebuild(ILegendDescription description);
		void InitDefaults(ILegendDescription description, InitDefaultsModes mode);
		LegendDescriptionRequirements GetInitDefaultsRequirements(DescriptionType legendDescriptionTypes);

		void ParentFontChanged();
		void SortOrderChanged();
		event System.EventHandler RebuildRequired;
	}
}
