using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Bit flags that combine with OR. NoStatistics is zero, so it is the empty set. Default is
	/// 1|2|4 = 7, which is all three requirements.
	/// </summary>
	[Flags]
	public enum LegendDescriptionRequirements
	{
		NoStatistics = 0,
		CommonStatistics = 1,
		DetailedStatistics = 2,
		SampleTexts = 4,
		Default = CommonStatistics | DetailedStatistics | SampleTexts
	}
}
