using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class CountDistinct : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcCount(objs);
    }

    /// <summary>
    /// Null and DBNull entries are dropped first, so an input of only null-like values gives 0.
    /// Sort throws when the values cannot be compared with each other.
    /// </summary>
    public static int CalcCount(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // SpatiaLites PostGISLite.ST_Extent liefert manchmal nicht korrekte Referenzen (vermutlich Cleanup-Problem, verursacht dann im ListView lvDataViewControl_SelectedContentChanged einen NPE)
      // Deshalb rufen wir hier explizit 'GetNonNullValues'

      var e = (System.Collections.Generic.IEnumerable<object>)NullValues.GetNonNullValues(objs);

      // IEnumerable -> List, (notwendig zur weiteren Verarbeitung)
      var values = new System.Collections.Generic.List<object>(e);
      
      // Werte der Liste sortieren
      values.Sort();
      int sumSeen = 0;
      // A value counts as new only when it differs from its sorted predecessor both by Equals and
      // by CompareTo. Sorted 1, 1, 2 gives 2.
      for (int i = 0; i < values.Count; ++i)
				if (i == 0 || (!object.Equals(values[i], values[i - 1]) && ((values[i] as IComparable) == null || ((IComparable)values[i]).CompareTo(values[i - 1]) != 0)))
					++sumSeen;

      return sumSeen;
    }


    public string Description => Res.CountDistinct;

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
        return AggregationMode.CountDistinct;
      }
    }

    public bool SingleValueIdentity => false;
  }

}
