/*
 * Minimum aggregation. CalcMinimum hands the sequence to MinMaxCalculation.Calc with -1, where
 * Maximum passes 1. Result type and the IComparable check come from MinMax.
 */
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
  public class Minimum : MinMax
	{
    public override object Calc(IEnumerable objs)
    {
      return CalcMinimum(objs);
    }

    public static object CalcMinimum(IEnumerable objs)
    {
      return MinMaxCalculation.Calc(objs, -1);
    }

    public override string Description
    {
      get
      {
        return Res.Minimum;
      }
    }

    public override AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Minimum;
      }
    }

  }

}
