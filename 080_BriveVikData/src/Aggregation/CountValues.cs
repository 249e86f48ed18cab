/*
 * Counts only the elements that are neither null nor DBNull; Average uses this count as its
 * divisor.
 */
using System;
using System.Collections;
using BriveVik.Common.MultiLanguage;
namespace BriveVik.Data.Aggregation
{
    public class CountValues : IAggregationMode
    {
        #region IAggregationMode-Implementierung

        public Object Calc(IEnumerable objs)
        {
            return CalcCountValues(objs);
        }

        /// <summary>
        /// Example: 1, null, 2 and DBNull give 2. An empty sequence, or one holding only nulls,
        /// gives 0, which is the case where Average returns null. A null sequence throws
        /// ArgumentNullException before any filtering.
        /// </summary>
        public static int CalcCountValues(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            IEnumerable values = objs.GetNonNullValues();
            int n = 0;
            foreach (Object obj in values)
            {
                n++;
            }
            return n;
        }

        public String Description
        {
            get { return Aggregation_Resources.AnzahlWerte; }
        }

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
            get { return AggregationMode.CountValues; }
        }

        public bool SingleValueIdentity
        {
            get
            {
                return false;
            }
        }

        #endregion IAggregationMode-Implementierung
    }
}
