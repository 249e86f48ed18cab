/*
 * Finds the most frequent value. The elements that NullValues.GetNonNullValues lets through are
 * sorted with DefaultComparer.Default, so equal values form adjacent runs, and one pass then
 * measures each run. When runs are equally long, the one whose end index lies nearer the middle of
 * the list wins. Empty input and any exception give null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Comparison;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
   public class Often : IAggregationMode
	{
    public object Calc(IEnumerable objs)
    {
      return CalcOften(objs);
    }

    public static object CalcOften(IEnumerable objs)
    {
      if (objs == null)
        throw new ArgumentNullException();

      try
      {
        // SpatiaLites PostGISLite.ST_Extent liefert manchmal nicht korrekte Referenzen (vermutlich Cleanup-Problem, verursacht dann im ListView lvDataViewControl_SelectedContentChanged einen NPE)
        // Deshalb rufen wir hier explizit 'GetNonNullValues'

        var elements = NullValues.GetNonNullValues(objs).Cast<object>().OrderBy(DefaultComparer.Default).ToList();
        if (elements.Count == 0)
          return null;
        // With one or two elements no counting is done, and the first element after sorting is
        // returned.
        if (elements.Count <= 2)
          return elements[0];

        // field is the non-null object with the most ocurrences
        int maxFrq = -1;
        int maxPos = int.MinValue; // wird nur gesetzt, wenn maxFrq > -1
        // seenFrq counts the repeats in the current run, so a run of length k ends with k-1.
        // Because maxFrq starts at -1, the first run that ends always takes the lead.
        int seenFrq = 0;

        // look for most frequent and half-way item
        for (int i = 1; i <= elements.Count; i++)
          if (i < elements.Count && elements[i] == null)
            seenFrq = int.MinValue;
          else if (i < elements.Count && elements[i].Equals(elements[i - 1]))
            seenFrq++;
          else
          {
            // This is reached at a change of value or one past the end (i == Count). Example:
            // sorted {1,2,2,3,3} has middle 2. The run of 2s ends at i=3 with seenFrq 1 and sets
            // maxPos to 2. The 3s tie at i=5, but |2-5| is not below |2-2|, so 2 is returned.
            if (seenFrq > maxFrq || (seenFrq == maxFrq && Math.Abs(elements.Count / 2 - maxPos) > Math.Abs(elements.Count / 2 - i)))
            {
              maxFrq = seenFrq;
              maxPos = i - 1;
            }
            seenFrq = 0;
          }

        if (maxPos == int.MinValue)
          return null;

        return elements[maxPos];
      }
      catch (Exception)
      {
        return null;
      }
    }


    public string Description => Res.HaeufigsterWert;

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
        return AggregationMode.MostOften;
      }
    }

    public bool SingleValueIdentity => true;
  }

}
