/*
 * Serializable unit for an analysis size: pixels, layout centimetres or map metres, with explicit
 * stored values.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
	[Serializable]
	public enum AnalysisSizeDefinitionUnits
	{
		Pixel = 0,
		LayoutCentimeter = 1,
		MapMeter = 2,
	}
}
