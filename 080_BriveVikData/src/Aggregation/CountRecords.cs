/*
 * Counts every element of the sequence, null and DBNull included, and reports the count as an
 * Int32 for any input type.
 */
using System;
using System.Collections;
using BriveVik.Common.MultiLanguage;
namespace BriveVik.Data.Aggregation
{
    public class CountRecords : IAggregationMode
    {
        #region IAggregationMode-Implementierung

        public object Calc(IEnumerable objs)
        {
            return CalcCount(objs);
        }

        /// <summary>
        /// For example, 1, null and DBNull count as 3, while CountValues gives 1 for the same
        /// input. An empty sequence gives 0, and a null sequence throws ArgumentNullException.
        /// </summary>
        public static int CalcCount(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            int n = 0;
            foreach (Object obj in objs) // Enumerable.Count<T>() funktioniert für IEnumerable nicht: esxistiert nur für IEnumerable<T>
            {
                n++;
            }
            return n;
        }

        public String Description
        {
            get { return Aggregation_Resources.AnzahlRecords; }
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
            get { return AggregationMode.Count; }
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
