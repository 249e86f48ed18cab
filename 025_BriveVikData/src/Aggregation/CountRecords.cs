/*
 * Counts every element of the sequence, including null entries, whereas CountValues counts only
 * filtered values. Calc boxes the int from the static CalcCount, and a null sequence throws
 * ArgumentNullException.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class CountRecords : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcCount(objs);
    }

    public static int CalcCount(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // A non-generic IEnumerable has no Count, so the whole sequence is enumerated once. An empty
      // sequence gives 0.
      int cObjs = 0;
      foreach(var o in objs)
        ++cObjs;
      return cObjs;
    }


    public string Description => Res.AnzahlRecords;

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
        return AggregationMode.Count;
      }
    }

    public bool SingleValueIdentity => false;
  }

}
