/*
 * Counts only the entries that NullValues.GetNonNullValues lets through. Average.CalcAvg uses this
 * count as its divisor. A null sequence throws ArgumentNullException, and an empty one gives 0.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class CountValues : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcCountValues(objs);
    }

    public static int CalcCountValues(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      var e = NullValues.GetNonNullValues(objs);
      int cObjs = 0;
      // Each element is only counted, never inspected, so the filter alone decides what is
      // counted.
      foreach(var o in e)
        ++cObjs;
      return cObjs;
    }


    public string Description => Res.AnzahlWerte;

    public Type ResultType(Type inputType)
    {
      return typeof(Int32);
    }

    public bool CanUseFor(Type t)
    {
      return true;
    }

    public AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.CountValues;
      }
    }

    public bool SingleValueIdentity => false;
  }

}
