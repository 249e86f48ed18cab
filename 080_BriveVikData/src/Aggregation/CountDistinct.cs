/*
 * Counts distinct non-null, non-DBNull values by sorting them and counting each position whose
 * value differs from its predecessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.MultiLanguage;
namespace BriveVik.Data.Aggregation
{
    public class CountDistinct : IAggregationMode
    {
        #region IAggregationMode-Implementierung

        public Object Calc(IEnumerable objs)
        {
            return CalcCount(objs);
        }

        public static int CalcCount(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            IEnumerable<Object> values = objs.GetNonNullValues().Cast<Object>();
            var lst = new List<Object>(values);
            // Sort uses the default comparer, so all values must be comparable with each other.
            // Sorting places equal values next to each other, which is why comparing each value
            // only with the previous one is enough.
            lst.Sort();
            int nCount = 0;
            for (int i = 0; i < lst.Count; i++)
            {
                IComparable? o = lst[i] as IComparable;
                // A value counts when it is the first, or when it is neither Equals to the
                // previous one nor, if comparable, CompareTo-equal to it. Example: 3, 1, 3, null
                // and DBNull become 1, 3, 3 and give 2; empty input gives 0.
                if ((i <= 0) || (!Object.Equals(lst[i], lst[i - 1]) && ((o == null) || (o.CompareTo(lst[i - 1]) != 0))))
                {
                    nCount++;
                }
            }
            return nCount;
        }

        public String Description
        {
            get { return Aggregation_Resources.CountDistinct; }
        }

        public Type ResultType(Type inputType)
        {
            return typeof(int);
        }

        public bool CanUseFor(Type t)
        {
            return true;
        }

        public AggregationMode AggregationMode
        {
            get { return AggregationMode.CountDistinct; }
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
