/*
 * Computes the mean as the Sum aggregation's total divided by the number of values that are
 * neither null nor DBNull, and inherits the rest of its behavior from Sum.
 */
using System;
using System.Collections;
using BriveVik.Common.MultiLanguage;
namespace BriveVik.Data.Aggregation
{
    public class Average : Sum
    {
        public override object Calc(IEnumerable objs)
        {
            return CalcAvg(objs);
        }

        /// <summary>
        /// Returns null when CalcSum yields null or when no real values exist. For example, a total
        /// of 9 over three values gives 3.0. objs is enumerated once by each helper, so it must be
        /// re-enumerable.
        /// </summary>
        public static double? CalcAvg(IEnumerable objs)
        {
            double? sum = CalcSum(objs);
            if (sum == null)
            {
                return null;
            }
            int n = CountValues.CalcCountValues(objs);
            if (n == 0)
            {
                return null;
            }
            return sum.Value / (double)n;
        }

        public override Type ResultType(Type inputType)
        {
            return typeof(double);
        }

        public override String Description
        {
            get { return Aggregation_Resources.Durchschnitt; }
        }

        public override AggregationMode AggregationMode
        {
            get { return AggregationMode.Average; }
        }
    }
}
