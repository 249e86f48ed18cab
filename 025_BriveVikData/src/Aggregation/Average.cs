/*
 * Computes the arithmetic mean as a subclass of Sum, so it keeps Sum's primitive-number check.
 * CalcAvg divides Sum.CalcSum by CountValues.CalcCountValues. It returns null when the sum has no
 * value or the count is zero.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
  public class Average : Sum
	{
    public override object Calc(IEnumerable objs)
    {
      return  CalcAvg(objs);
    }

    public static double? CalcAvg(IEnumerable objs)
    {
      double? sum = Sum.CalcSum(objs);
      if (!sum.HasValue)
        return null;

      int cValues = CountValues.CalcCountValues(objs);
      if (cValues == 0)
        return null;
      // Example: {2, 4, 6} sums to 12 over 3 counted values, giving 4.0.
      return sum/cValues;
    }

    public override Type ResultType(Type inputType)
    {
      return typeof(Double);
    }

    public override string Description
    {
      get
      {
        return Res.Durchschnitt;
      }
    }

    public override AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Average;
      }
    }

	}
}
