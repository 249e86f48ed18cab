/*
 * Sums numeric values as double. CalcSum skips null and DBNull, and returns null as soon as a
 * value is not a primitive type other than bool. It also returns null when no value was seen, so
 * an all-null sequence differs from a sum of 0. Calc boxes that result, and Average derives from
 * this class. CalcSumOld instead parses each value's string form, skips what fails to parse and
 * always returns a number.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
	public class Sum : IAggregationMode
	{
    public virtual object Calc(IEnumerable objs)
    {
      var sSum = CalcSum(objs);
      if (!sSum.HasValue)
        return null;
      return sSum.Value;
    }


    public static double? CalcSum(IEnumerable objs)
    {
      double sum = 0;

      if (objs == null)
        throw new ArgumentNullException();

      bool gotValue = false;

      foreach (var o in objs)
      {
        if (o == null || o == DBNull.Value)
          continue;
        // A single non-numeric value discards the whole sum instead of being skipped.
        if (!sCanUseFor(o.GetType()))
          return null;

        gotValue = true;
        sum += Convert.ToDouble(o);
      }

      if (!gotValue)
        return null;

      return sum;
    }


    public static double CalcSumOld(IEnumerable objs)
    {
      Type t;
      return CalcSumOld(objs, out t);
    }

    public static double CalcSumOld(IEnumerable objs, out Type t)
    {
      double sum = 0;
      t = null;

      if (objs == null)
        throw new ArgumentNullException();

      double tmp;

      foreach(var o in objs)
      {
        if (o == null)
          continue;
        if (o == DBNull.Value)
          continue;
        if (!double.TryParse(o.ToString(), out tmp))
          continue;
        sum+=tmp;
        // t ends as the type of the last value that parsed, or null if none did.
        t = o.GetType();
      }

      return sum;
    }



    public virtual string Description => Res.Summe;

    public virtual Type ResultType(Type inputType)
    {
      return typeof(double);
    }

    /// <summary>
    /// Accepts the primitive types except bool, which IsPrimitive also reports as primitive.
    /// Average, Variance and Correlation apply the same rule.
    /// </summary>
    public static bool sCanUseFor(Type t)
    {
      if (!t.IsPrimitive)
        return false;
      if (t == typeof(bool))
        return false;
      return true;
    }

    public virtual bool CanUseFor(Type t)
    {
      return sCanUseFor(t);
    }

    public virtual AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Sum;
      }
    }

    public bool SingleValueIdentity => true;
  }

}
