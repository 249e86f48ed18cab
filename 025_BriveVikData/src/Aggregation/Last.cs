/*
 * Returns the last element that NullValues.GetNonNullValues lets through. Unlike First it has no
 * raw fallback, so null comes back when nothing passes. A null sequence throws
 * ArgumentNullException.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class Last : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcLast(objs);
    }

    public static object CalcLast(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      var e = NullValues.GetNonNullValues(objs);
      object result = null;
      // Each passing element overwrites result, so the value assigned last wins.
      foreach(var o in e)
        result = o;

      return result;
    }


    public string Description => Res.LetzterWert;

    public Type ResultType(Type inputType)
    {
      return inputType;
    }

    public bool CanUseFor(Type t)
    {
      return true;
    }

    public AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Last;
      }
    }

    public bool SingleValueIdentity => true;
  }

}
