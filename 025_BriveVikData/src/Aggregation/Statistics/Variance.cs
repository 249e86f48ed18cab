/*
 * Population variance and standard deviation. CalcVariance takes the mean from Average.CalcAvg,
 * sums the squared deviations of the non-null primitive numbers and divides by their count, not by
 * the count minus one. Any non-numeric value makes the result null.
 */
using System;
using System.Collections;

namespace BriveVik.Data.Aggregation.Statistics
{
  public static class Variance
  {
    public static double? CalcVariance(IEnumerable objs)
    {
      var mittel = Average.CalcAvg(objs);

      if (!mittel.HasValue)
        return null;

      double summe = 0;
      int anzVals = 0;

      bool anyValues = false;
      foreach (var o in objs)
      {
        if (o == null || o == DBNull.Value)
          continue;
        if (!sCanUseFor(o.GetType()))
          return null;
        anyValues = true;
        double wert = Convert.ToDouble(o);
        summe += Math.Pow(wert - mittel.Value, 2);
        ++anzVals;
      }

      if (!anyValues)
        return null;
      
      // Example: {2, 4, 6} has mean 4 and squared deviations 4+0+4 = 8, giving a variance of 8/3.
      summe /= anzVals;

      return summe;
    }

    public static double? CalcStandardDeviation(IEnumerable objs)
    {
      var vari = CalcVariance(objs);
      if (!vari.HasValue)
        return vari;
      
      return Math.Sqrt(vari.Value);
    }

    public static bool sCanUseFor(Type t)
    {
      if (!t.IsPrimitive)
        return false;
      if (t == typeof(bool))
        return false;
      return true;
    }



  }
}
