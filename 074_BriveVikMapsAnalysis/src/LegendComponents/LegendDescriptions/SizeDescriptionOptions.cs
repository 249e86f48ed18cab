/*
 * Serializable choice between describing sizes at current or at normalized size.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	[Serializable]
	public enum SizeDescriptionOptions
	{
		CurrentSize,
		NormalizedSize,
	}
}
