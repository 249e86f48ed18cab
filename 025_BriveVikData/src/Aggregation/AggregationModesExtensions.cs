/*
 * Extension methods that answer type questions about AggregationMode values by fetching the shared
 * mode object from AggregationModeProvider.GetAggregationModeObject and asking it.
 */
using BriveVik.Common.ComponentModel;
using System;
using System.Collections.Generic;

namespace BriveVik.Data.Aggregation
{
	public static class AggregationModesExtensions
	{
		public static IEnumerable<AggregationMode> UsableFor(this IEnumerable<AggregationMode> aggModes, Type t)
		{
			foreach (AggregationMode aggMode in aggModes)
			{
				IAggregationMode ia = AggregationModeProvider.GetAggregationModeObject(aggMode);
				if (ia.CanUseFor(t))
					yield return aggMode;
			}
		}

		public static bool CanUseFor(this AggregationMode aggMode, Type t)
		{
			IAggregationMode ia = AggregationModeProvider.GetAggregationModeObject(aggMode);
			return ia.CanUseFor(t);
		}
		/// <summary>
		/// Lazily keeps modes usable for tInput whose result type for that input counts as numeric;
		/// usability is checked first, so ResultType is only asked of accepted modes.
		/// </summary>
		public static IEnumerable<AggregationMode> WhereNumericResult(this IEnumerable<AggregationMode> aggModes, Type tInput)
		{
			foreach (AggregationMode aggMode in aggModes.UsableFor(tInput))
			{
				IAggregationMode ia = AggregationModeProvider.GetAggregationModeObject(aggMode);
				Type tRes = ia.ResultType(tInput);
				if (LTComponentHelper.IsNumericType(tRes))
					yield return aggMode;
			}
		}
	}
}
