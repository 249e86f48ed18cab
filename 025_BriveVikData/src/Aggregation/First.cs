/*
 * Returns the first element that NullValues.GetNonNullValues lets through. If none passes, it
 * falls back to the raw first element, and an empty sequence gives null. ResultType keeps the
 * input type.
 */
using System;
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class First : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcFirst(objs);
    }

    public static object CalcFirst(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // objs may be enumerated twice, once filtered and once raw for the fallback, so it must
      // allow repeated enumeration.
      var e = NullValues.GetNonNullValues(objs);
      foreach(var o in e)
      {
        // das erste Objekt zurück
        return o;
      }

      // nur null und DB.Null Werte; das erste zurück
      foreach (var o in objs)
        return o;

      // oder nix
      return null;
    }


    public string Description => Res.ErsterWert;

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
        return AggregationMode.First;
      }
    }

    public bool SingleValueIdentity => true;
  }

}
