/*
 * Finds an extreme value by keeping a running candidate and replacing it whenever a new comparable
 * element compares to it with the requested sign. MinMaxCalculation walks any IEnumerable and is
 * the loop Maximum uses. MinMax supplies the shared interface members and an array-based variant
 * of the same loop.
 */
using System;
using BriveVik.Common.ComponentModel;
using System.Collections;
using BriveVik.Common.MultiLanguage;

namespace BriveVik.Data.Aggregation
{
    internal static class MinMaxCalculation
    {
        /// <summary>
        /// nCmpRes is 1 to move toward larger values and -1 toward smaller ones. Equal values never
        /// replace the candidate, so the first of several ties is kept. Elements that are not
        /// IComparable, null included, are skipped.
        /// </summary>
        public static Object? Calc(IEnumerable objs, int nCmpRes)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            Object? objRes = null;
            IComparable? valueO;
            foreach (Object? value in objs)
            {
                valueO = value as IComparable;
                if (valueO != null)
                {
                    // A CompareTo that throws, such as a string compared with an int, is swallowed
                    // and that element is skipped. For example, with 3, "x", 7, 5 and nCmpRes 1
                    // the result is 7.
                    try
                    {
                        // CompareTo is only required to return a sign, so only the sign of its
                        // result is compared.
                        if ((objRes == null) || (Math.Sign(valueO.CompareTo(objRes)) == nCmpRes))
                        {
                            objRes = valueO;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return objRes;
        }
    }

    public abstract class MinMax : IAggregationMode
    {
        #region IAggregationMode-Members

        public abstract Object? Calc(IEnumerable objs);

        /// <summary>
        /// Unlike the enumerable version, the candidate starts as objs[0] whatever it is, even null
        /// or a non-comparable object. A null start is replaced by the next comparable element. A
        /// null or empty array gives null.
        /// </summary>
        protected Object? Calc(Object?[]? objs, int nCmpRes)
        {
            if ((objs == null) || (objs.Length == 0))
            {
                return null;
            }
            Object? objRes = objs[0];
            for (int i = 1; i < objs.Length; i++)
            {
                if (objs[i] is IComparable valueO)
                {
                    try
                    {
                        if ((objRes == null) || (Math.Sign(valueO.CompareTo(objRes)) == nCmpRes))
                        {
                            objRes = valueO;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return objRes;
        }

        public abstract String Description { get; }

        public Type ResultType(Type inputType) => inputType;

        public bool CanUseFor(Type t)
        {
            return LTComponentHelper.MatchType(t, typeof(IComparable));
        }

        public abstract AggregationMode AggregationMode { get; }

        public bool SingleValueIdentity
        {
            get
            {
                return true;
            }
        }

        #endregion IAggregationMode-Implementierung
    }

    public class Maximum : MinMax
    {
        public override object? Calc(IEnumerable objs)
        {
            return CalcMaximum(objs);
        }

        /// <summary>
        /// Passing 1 means a value replaces the candidate only when it compares greater.
        /// </summary>
        public static object? CalcMaximum(IEnumerable objs)
        {
            return MinMaxCalculation.Calc(objs, 1);
        }

        public override string Description => Aggregation_Resources.Maximum;

        public override AggregationMode AggregationMode => AggregationMode.Maximum;
    }
}
