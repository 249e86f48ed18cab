/*
 * Read-write settings for sample values: the pseudo-value labelling mode, the sample value mode,
 * and a collection of manually set sample values.
 */
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal
{
	internal interface ISampleValuesSupport
	{
		PseudoValueLabellingModes PseudoValueLabelling { get; set; }
		LegendSampleValueModes LegendSampleValueMode { get; set; }
		SampleValueCollection ManualSampleValues { get; set; }
	}
}
