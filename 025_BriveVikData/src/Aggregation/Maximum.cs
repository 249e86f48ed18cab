/*
 * Maximum aggregation. CalcMaximum hands the sequence to MinMaxCalculation.Calc with 1, where
 * Minimum passes -1. Result type and the IComparable check come from MinMax.
 */
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
  public class Maximum : MinMax
	{
    public override object Calc(IEnumerable objs)
    {
      return CalcMaximum(objs);
    }

    public static object CalcMaximum(IEnumerable objs)
    {
      return MinMaxCalculation.Calc(objs, 1);
    }

    public override string Description
    {
      get
      {
        return Res.Maximum;
      }
    }

    public override AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Maximum;
      }
    }

  }

}
