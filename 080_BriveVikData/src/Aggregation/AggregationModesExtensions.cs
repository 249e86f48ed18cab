/*
 * Lazily filters sequences of AggregationMode values by asking AggregationModeProvider for each
 * mode's shared object. UsableFor keeps the modes whose CanUseFor accepts a type, and
 * WhereNumericResult further keeps only those whose ResultType for that input passes
 * LTComponentHelper.IsNumericType. Both use deferred execution, so nothing is checked until the
 * result is enumerated.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Aggregation;

public static class AggregationModesExtensions
{
    public static IEnumerable<AggregationMode> UsableFor(this IEnumerable<AggregationMode> aggModes, Type t)
    {
        foreach (AggregationMode am in aggModes)
        {
            IAggregationMode amo = AggregationModeProvider.GetAggregationModeObject(am);
            if (amo.CanUseFor(t))
            {
                yield return am;
            }
        }
    }
    public static IEnumerable<AggregationMode> WhereNumericResult(this IEnumerable<AggregationMode> aggModes, Type tInput)
    {
        foreach (AggregationMode am in aggModes.UsableFor(tInput))
        {
            IAggregationMode amo = AggregationModeProvider.GetAggregationModeObject(am);
            // The result type can depend on the input: First, Last and Maximum return the input
            // type itself, while the count modes always return Int32.
            Type t = amo.ResultType(tInput);
            if (LTComponentHelper.IsNumericType(t))
            {
                yield return am;
            }
        }
    }
}
