/*
 * Serializable level of statistics available: unavailable, complete or partial.
 */
using System;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	[Serializable]
	public enum StatisticsAvailability
	{
		Unavailable,
		Complete,
		Partial,
	}
}
