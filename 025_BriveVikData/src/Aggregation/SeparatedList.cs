/*
 * Joins the distinct values of a sequence into one string. CalcSeparatedList filters through
 * NullValues.GetNonNullValues, sorts by the values' own IComparable, and appends each value that
 * differs from its predecessor, with the separator between entries. Calc uses the instance's
 * Separator, which starts as the current UI culture's list separator; the one-argument overload
 * reads that separator directly. Any exception, such as from sorting values of mixed types, gives
 * an empty string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{

	public class SeparatedList : IAggregationMode
	{
    public string Separator
    {
      get
      {
        return m_separator;
      }
      set
      {
        m_separator = value;
      }
    }

    public object Calc(IEnumerable objs)
    {
      return CalcSeparatedList(objs, m_separator);
    }

    public static object CalcSeparatedList(IEnumerable objs)
    {
      return CalcSeparatedList(objs, CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
    }

    public static object CalcSeparatedList(IEnumerable objs, string separator)
    {
      if (objs == null)
        throw new ArgumentNullException();

      try
      {
        // SpatiaLites PostGISLite.ST_Extent liefert manchmal nicht korrekte Referenzen (vermutlich Cleanup-Problem, verursacht dann im ListView lvDataViewControl_SelectedContentChanged einen NPE)
        // Deshalb rufen wir hier explizit 'GetNonNullValues'

        // IEnumerable -> List, (notwendig zur weiteren Verarbeitung)
        var values = new System.Collections.Generic.List<object>((System.Collections.Generic.IEnumerable<object>)NullValues.GetNonNullValues(objs));
        
        // Werte der Liste sortieren
        values.Sort();
        var result = new StringBuilder();
        // Equal values are only dropped because the sort places them next to each other. Example:
        // {b, a, b} sorts to {a, b, b} and with ", " gives "a, b".
        for (int i = 0; i < values.Count; ++i)
          if (!NullValues.IsNullValue(values[i]) )
				    if (i == 0 || !values[i].Equals(values[i - 1]))
					  {
						  // Testing the builder's length rather than i keeps a separator from
						  // leading the text when the value at index 0 was skipped.
						  if (result.Length > 0)
							  result.Append(separator);
						  result.Append(values[i].ToString());
            }
        return result.ToString();
      }
      catch
      {
        return string.Empty;
      }
    }

    public virtual string Description => Res.Liste;

    public Type ResultType(Type inputType)
    {
      return typeof(String);
    }

    public bool CanUseFor(Type t)
    {
      return BriveVik.Common.Utilities.TypeHelpers.MatchType(t, typeof(IComparable));
    }

    public virtual AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.SeparatedList;
      }
    }

    public bool SingleValueIdentity => false;

    /// <summary>
    /// This field is protected so that KommaSeparatedList can replace it in its constructor. The
    /// culture is read anew for each instance.
    /// </summary>
    protected string m_separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
  }

}
