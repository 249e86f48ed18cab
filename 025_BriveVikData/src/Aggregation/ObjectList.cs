/*
 * Copies every element of the sequence, nulls included, into a new object[]. The input is cast
 * rather than wrapped, so it must itself implement IEnumerable<object>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Res = BriveVik.Data.Common.Properties.Resources;

namespace BriveVik.Data.Aggregation
{
   public class ObjectList : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcObjectList(objs);
    }

    public static object CalcObjectList(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // A non-generic or value-type sequence fails this cast with InvalidCastException. Copying
      // detaches the result from later changes to the source.
      var tmp = new List<object>((IEnumerable<object>)objs);
      return tmp.ToArray();
    }


    public string Description => Res.DescObjektListe;

    public Type ResultType(Type inputType)
    {
      return typeof(object[]);
    }

    public bool CanUseFor(Type t)
    {
      return true;
    }

    public AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.ObjectList;
      }
    }

    public bool SingleValueIdentity => false;
  }

}
