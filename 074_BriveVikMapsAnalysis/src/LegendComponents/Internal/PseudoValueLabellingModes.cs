#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public enum PseudoValueLabellingModes
	{
		UseValues = 0,
		UseDescriptions = 1,

		// Names the property pages use for the values above.
		WertangabenInLegendeAnzeigen = UseValues,
		NurLabel = UseDescriptions,
		Labels = UseDescriptions,
		// The default when no builder is there (as BostonGridBuilder does).
		Auto = UseValues
	}
}
