#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public enum PseudoValueLabellingModes
	{
		UseValues = 0,
		UseDescriptions = 1
	}
}
