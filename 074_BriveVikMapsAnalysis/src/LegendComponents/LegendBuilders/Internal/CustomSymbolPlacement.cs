/*
 * Serializable placement of a custom symbol relative to a rectangle: centred, at its top, above or
 * below.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal
{
	[Serializable]
	public enum CustomSymbolPlacement
	{
		CenteredInRect = 0,
		TopInRect = 1,
		AboveRect = 2,
		BelowRect = 3,
	}
}
