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
		Default = CommonStatistics | DetailedStatistics | SampleTexts,

		// Requirements beyond the statistics, named by the newer callers.
		/// <summary>The entry list is expanded to all entries.</summary>
		ExpandEntryList = 8,
		/// <summary>The description needs the (transformed) geometry of the elements.</summary>
		GeometryRequired = 16,
		/// <summary>Every entry, also those without data.</summary>
		AllEntries = 32,
		/// <summary>No standard foreground colour is filled in.</summary>
		NoStandardForegroundColor = 64,
		/// <summary>All parts of the description are initialized.</summary>
		FullInitialization = 128,
		/// <summary>Entries are not initialized uniformly.</summary>
		NoUniformInitialization = 256,
		/// <summary>Nominal (category) classes.</summary>
		Nominal = 512,
		/// <summary>The mapping of features to classes.</summary>
		FeatureMapping = 1024,
		/// <summary>The class instances themselves.</summary>
		ClassInstances = 2048,
		Everything = Default | ExpandEntryList | GeometryRequired | AllEntries | NoStandardForegroundColor | FullInitialization
			| NoUniformInitialization | Nominal | FeatureMapping | ClassInstances,

		// Other names the callers use for the values above.
		None = NoStatistics,
		TitleText = NoStatistics,
		MustNotContainStatistikInfo = NoStatistics,
		HardData = CommonStatistics,
		MustContainStatistikInfo = CommonStatistics,
		Analyses = CommonStatistics,
		Statistics = DetailedStatistics,
		RawStatistics = DetailedStatistics,
		Values = DetailedStatistics,
		SampleText = SampleTexts,
		Normal = Default,
		ContentAndVisualization = Default,
		DetailedDescription = Default,
		LogicalWithTransformedGeometry = GeometryRequired
	}
}
