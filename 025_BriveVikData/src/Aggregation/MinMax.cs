using System;
using System.Collections;

namespace BriveVik.Data.Aggregation
{
   /// <summary>
   /// Shared base for Minimum and Maximum. The result has the input type and requires an
   /// IComparable column.
   /// </summary>
   public abstract class MinMax : IAggregationMode
	{
    public abstract object Calc(IEnumerable objs);

    public abstract string Description
    {
      get;
    }


    public Type ResultType(Type inputType)
    {
      return inputType;
    }

    public bool CanUseFor(Type t)
    {
      return BriveVik.Common.Utilities.TypeHelpers.MatchType(t, typeof(IComparable));
    }

    public abstract AggregationMode AggregationMode
    {
      get;
    }

    public bool SingleValueIdentity => true;

    /// <summary>
    /// Starts from the first element even when it is null or not comparable. Later non-comparable
    /// entries are skipped, and a throwing CompareTo keeps the current result. The result is
    /// replaced when the sign of CompareTo is nCmpRes, as CompareTo is only required to return a
    /// sign.
    /// </summary>
    protected object Calc(object[] objs, int nCmpRes)
    {
      if (objs == null || objs.Length == 0)
        return null;
      object uResult = objs[0];
      for (int i = 1; i < objs.Length; i++)
      {
        var val = objs[i] as IComparable;
        if (val == null)
          continue;
        try
        {
          if (uResult == null || Math.Sign(val.CompareTo(uResult)) == nCmpRes)
            uResult = val;
        }
        catch
        {
        }
      }
      return uResult;
    }

  }

}
