/*
 * Collects the elements that NullValues.GetNonNullValues lets through into a new object[]; it is
 * the filtered counterpart of ObjectList. A null sequence throws ArgumentNullException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Res = BriveVik.Data.Common.Properties.Resources;

namespace BriveVik.Data.Aggregation
{
  public class NonNullObjectList : IAggregationMode
  {
    public object Calc(IEnumerable objs)
    {
      return CalcObjectList(objs);
    }

    public static object CalcObjectList(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      // The cast needs GetNonNullValues to return a generic IEnumerable<object>; otherwise an
      // InvalidCastException is thrown.
      var tmp = new List<object>((IEnumerable<object>)NullValues.GetNonNullValues(objs));
      return tmp.ToArray();
    }


    public string Description
    {
      get
      {
        // This is a literal marker text, not read from Res like the other modes' descriptions.
        return "#ObjektlisteOhneNullObjekte#";
      }
    }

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
        return AggregationMode.NonNullObjectList;
      }
    }

    public bool SingleValueIdentity => false;
  }

}
