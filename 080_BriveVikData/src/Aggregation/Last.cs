/*
 * Picks the last element that is neither null nor DBNull, walking the whole sequence to reach it.
 */
using System;
using System.Collections;
using BriveVik.Common;
using BriveVik.Common.MultiLanguage;

namespace BriveVik.Data.Aggregation
{
    public class Last : IAggregationMode
    {
        #region IAggregationMode-Members

        public object? Calc(IEnumerable objs)
        {
            return CalcLast(objs);
        }

        /// <summary>
        /// Unlike First there is no fallback: if every element is null or DBNull, or the sequence
        /// is empty, the result is null and never DBNull. Example: 5, null, 7, DBNull gives 7.
        /// </summary>
        public static object? CalcLast(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            IEnumerable values = objs.GetNonNullValues();

            object? lastValue = null;
            foreach (Object? obj in values)
            {
                lastValue = obj; // das letzte Objekt
            }
            return lastValue;
        }

        public string Description => Aggregation_Resources.LetzterWert;

        public Type ResultType(Type inputType) => inputType;
            

        public bool CanUseFor(Type t)
        {
            return true;
        }

        public AggregationMode AggregationMode
        {
            get { return AggregationMode.Last; }
        }

        public bool SingleValueIdentity
        {
            get
            {
                return true;
            }
        }

        #endregion IAggregationMode-Implementierung
    }
}
