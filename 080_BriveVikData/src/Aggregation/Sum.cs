using System;
using System.Collections;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.MultiLanguage;

namespace BriveVik.Data.Aggregation
{
    /// <summary>
    /// Sums primitive numeric values as double; null and DBNull are skipped.
    /// </summary>
    public class Sum : IAggregationMode
    {
        #region IAggregationMode-Implementierung

        public virtual object Calc(IEnumerable objs)
        {
            double? sum = CalcSum(objs);
            if (sum == null)
            {
                return null;
            }
            return sum.Value;
        }

        /// <summary>
        /// Returns null if any non-null value is not a primitive number, or if there are no
        /// non-null values at all. Example: {1, DBNull, 2.5} gives 3.5; {} gives null.
        /// </summary>
        public static double? CalcSum(IEnumerable objs)
        {
            double nSum = 0.0;
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            bool hasValue = false;
            foreach (Object obj in objs)
            {
                if ((obj != null) && (obj != DBNull.Value))
                {
                    Type typeInput = obj.GetType();
                    if (!sCanUseFor(typeInput))
                    {
                        return null;
                    }
                    hasValue = true;
                    // Long values beyond 2^53 lose precision when converted to double.
                    nSum += Convert.ToDouble(obj);
                }
            }
            if (!hasValue)
            {
                return null;
            }
            return nSum;
        }

        public static double CalcSumOld(IEnumerable objs)
        {
            Type? typeInput;
            return CalcSumOld(objs, out typeInput);
        }

        /// <summary>
        /// Parses each value's text and skips values that do not parse; t ends as the type of the
        /// last parsed value, or null if none parsed.
        /// </summary>
        public static double CalcSumOld(IEnumerable objs, out Type? t)
        {
            double nSum = 0.0;
            t = null;
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            double d;
            foreach (Object obj in objs)
            {
                if ((obj != null) && (obj != DBNull.Value))
                {
                    if (Double.TryParse(obj.ToString(), out d))
                    {
                        nSum += d;
                        t = obj.GetType();
                    }
                }
            }
            // Returns 0 rather than null when nothing parsed.
            return nSum;
        }

        public virtual String Description
        {
            get { return Aggregation_Resources.Summe; }
        }

        public virtual Type ResultType(Type inputType)
        {
            return typeof(double);
        }

        /// <summary>
        /// Any primitive except bool, so char, IntPtr and the integer and floating types pass.
        /// </summary>
        public static bool sCanUseFor(Type t)
        {
            if (!t.IsPrimitive)
            {
                return false;
            }
            if (t == typeof(Boolean))
            {
                return false;
            }
            return true;
        }

        public virtual bool CanUseFor(Type t)
        {
            return sCanUseFor(t);
        }

        public virtual AggregationMode AggregationMode
        {
            get { return AggregationMode.Sum; }
        }

        public bool SingleValueIdentity
        {
            get
            {
                return true;  // because of CalcSumOld... But not Logically!
            }
        }

        #endregion IAggregationMode-Implementierung
    }
}
