/*
 * Bit flags, one bit each, stating what a point analysis supports; None sets no bits.
 */
using System;

namespace BriveVik.Maps.Analysis.Layers
{
	[Flags]
	public enum LayerBoundPointAnalysisCapabilities
	{
		None = 0,
		CanChooseLabellingAnchor = 1<<0,
		CanDrawSymbols = 1<<1,
		LabellingRequiresSymbolLocations = 1<<2,
		DesignedForOrthogonalText = 1<<3,
	}
}
