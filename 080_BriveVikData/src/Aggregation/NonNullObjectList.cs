/*
 * Gathers the non-null, non-DBNull values of a sequence into a new object array in their original
 * order, for any input type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Aggregation
{
    public class NonNullObjectList : IAggregationMode
    {
        #region IAggregationMode-Members

        public object Calc(IEnumerable objs)
        {
            return CalcObjectList(objs);
        }

        /// <summary>
        /// An empty or all-null sequence yields an empty array, not null; for example, 1, DBNull, 2
        /// gives {1, 2}. A null sequence throws ArgumentNullException.
        /// </summary>
        public static object CalcObjectList(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            var lst = new List<object>(objs.GetNonNullValues().Cast<object>());
            return lst.ToArray(); 
        }

        public string Description
        {
            // Fixed text, not looked up in Aggregation_Resources, so it does not change with the
            // culture.
            get { return "#ObjektlisteOhneNullObjekte#"; }
        }

        public Type ResultType(Type inputType)
        {
            return typeof(Object[]);
        }

        public bool CanUseFor(Type t)
        {
            return true;
        }

        public AggregationMode AggregationMode
        {
            // Reports NonNullObjectList, distinct from ObjectList.
            get { return AggregationMode.NonNullObjectList; }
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
