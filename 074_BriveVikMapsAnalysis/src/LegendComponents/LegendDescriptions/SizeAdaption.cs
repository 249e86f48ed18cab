/*
 * Serializable choice of adapting either the width or the height.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	[Serializable]
	public enum SizeAdaption
	{
		AdaptWidth,
		AdaptHeight,
	}
}
