/*
 * Computes Pearson's correlation coefficient of two equally long series. The means come from
 * Average.CalcAvg; a paired pass then sums the products and the squares of the deviations. The
 * result is the product sum divided by the square root of the two squared sums. Pairs that
 * IsNullOrDBNull flags on both sides are skipped. A pair flagged on one side only, a non-numeric
 * value, or no usable pair gives null.
 */
using System;
using System.Collections;
using System.Linq;

namespace BriveVik.Data.Aggregation.Statistics
{
  public class Correlation
  {
    public static double? CalcPearson(IEnumerable reihe1, IEnumerable reihe2)
    {
      var mittel1 = Average.CalcAvg(reihe1);
      var mittel2 = Average.CalcAvg(reihe2);

      if (!mittel1.HasValue || !mittel2.HasValue)
        return null;

      var nR1 = reihe1.Cast<object>().ToArray();
      var nR2 = reihe2.Cast<object>().ToArray();

      // Unequal lengths throw ArgumentException, but only after both means exist; a series without
      // values returns null first.
      if (nR1.Length != nR2.Length)
        throw new ArgumentException("reihe1 und reihe2 müssen die gleiche Länge haben.");

      double sumOfProducts = 0;
      double sumR1Square = 0;
      double sumR2Square = 0;
      int anzVals = 0;
      bool anyValues = false;
      for (int i = 0; i < nR1.Length; i++)
      {
        var val1 = nR1[i];
        var val2 = nR2[i];

        if (val1.IsNullOrDBNull() && val2.IsNullOrDBNull())
          continue;

        if (val1.IsNullOrDBNull() ^ val2.IsNullOrDBNull())
          return null;

        if (!sCanUseFor(val1.GetType()) || !sCanUseFor(val2.GetType()))
          return null;
        anyValues = true;
        double x = Convert.ToDouble(val1);
        double y = Convert.ToDouble(val2);
        var xDev = x - mittel1.Value;
        var yDev = y - mittel2.Value;

        var sop = xDev*yDev;
        var sqr1 = xDev*xDev;
        var sqr2 = yDev*yDev;

        sumOfProducts += sop;
        sumR1Square += sqr1;
        sumR2Square += sqr2;

        ++anzVals;
      }

      if (!anyValues)
        return null;

      // berechne k
      var k = sumOfProducts/Math.Sqrt(sumR1Square*sumR2Square);
      // If one series is constant, both its squared sum and the product sum are 0, so k is NaN.
      return k;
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
