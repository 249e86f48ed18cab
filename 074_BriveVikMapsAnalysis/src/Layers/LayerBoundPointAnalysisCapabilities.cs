using System;

namespace BriveVik.Maps.Analysis.Layers
{
	[Flags]
	public enum LayerBoundPointAnalysisCapabilities
	{
		None = 0,
		/// <summary>
		/// Bit flags; an analysis reports only the capabilities it supports.
		/// </summary>
		CanChooseLabellingAnchor = 1<<0,
	}
}
