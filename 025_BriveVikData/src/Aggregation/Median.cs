using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Comparison;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class Median : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcMedian(objs);
    }

    public static object CalcMedian(IEnumerable objs)
    {
      return CalcMedian(objs, 0);
    }

    /// <summary>
    /// A positive n is a rank counted from the top, a negative n a rank from the bottom, and 0
    /// takes the upper middle. For 5 sorted values, n = 2 gives index 3, n = -2 gives index 1 and n
    /// = 0 gives index 2. For 4 values, n = 0 gives index 2.
    /// </summary>
    public static object CalcMedian(IEnumerable objs, int n)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // Any failure, such as values that cannot be compared with each other, yields null instead
      // of an exception.
      try
      {
        // SpatiaLites PostGISLite.ST_Extent liefert manchmal nicht korrekte Referenzen (vermutlich Cleanup-Problem, verursacht dann im ListView lvDataViewControl_SelectedContentChanged einen NPE)
        // Deshalb rufen wir hier explizit 'GetNonNullValues'


        // IEnumerable -> List, (notwendig zur weiteren Verarbeitung)
        var l = new System.Collections.Generic.List<object>((IEnumerable<object>)NullValues.GetNonNullValues(objs));

        // sind wirklich "harte" Werte vorhanden ?
        if (l.Count == 0)
          return null;

        l.Sort(DefaultComparer.Default);

        // n>0: Gesucht wird der unterste Wert des obersten n-Percentils
        if (n > 0)
          return l[Math.Max(0, l.Count - n)];

        // n<0: Gesucht wird der oberster Wert des niedrigsten n-Percentils
        if (n < 0)
          return l[Math.Min(l.Count - 1, Math.Abs(n) - 1)];

        // n==0: Gesucht wird der Wert, oberhalb dessen 50% aller Werte liegen

        return l[l.Count / 2];
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// CalcMedianPercent
    /// </summary>
    /// <param name="objs">Werte</param>
    /// <param name="nPercent">neg.: Untere Werte, pos.: Obere Werte</param>
    /// <returns></returns>
    public static object CalcMedianPercent(IEnumerable objs, int nPercent)
    {
      if (objs == null)
        throw new ArgumentNullException();

      try
      {
        var l = new List<object>((IEnumerable<object>)NullValues.GetNonNullValues(objs));
        if (l.Count == 0)
          return null;

        l.Sort(DefaultComparer.Default);

        // A value of 0 or a magnitude above 100 falls back to 10 percent.
        if (nPercent == 0 || Math.Abs(nPercent) > 100)
          nPercent = 10;
        // The position is truncated: 25 values at 10 percent give pos 2, so a positive percentage
        // returns index 23 and a negative one index 1. When pos truncates to 0, as with 5 values
        // at 10 percent, both lookups fall outside the list and the catch returns null.
        var pos = (int) (l.Count*(Math.Abs(nPercent)/100.0));

        // n>0: Gesucht wird der unterste Wert des obersten n-Percentils
        if (nPercent > 0)
          return l[Math.Max(0, l.Count - pos)];

        // n<0: Gesucht wird der oberster Wert des niedrigsten n-Percentils
        return l[Math.Min(l.Count - 1, pos - 1)];
      }
      catch
      {
        return null;
      }
    }

    public string Description => Res.Median;

    public Type ResultType(Type inputType)
    {
      return inputType;
    }

    public bool CanUseFor(Type t)
    {
      return BriveVik.Common.Utilities.TypeHelpers.MatchType(t, typeof(IComparable));
    }

    public AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.Median;
      }
    }

    public bool SingleValueIdentity => true;
  }

}
