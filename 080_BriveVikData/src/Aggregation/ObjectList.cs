/*
 * Copies every element of a sequence, null and DBNull included, into a new object array in the
 * original order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
namespace BriveVik.Data.Aggregation
{
    public class ObjectList : IAggregationMode
    {
        #region IAggregationMode-Members

        public object Calc(IEnumerable objs)
        {
            return CalcObjectList(objs);
        }

        /// <summary>
        /// For example, 1, null, 2 gives {1, null, 2}, whereas NonNullObjectList gives {1, 2}; an
        /// empty sequence gives an empty array. The Description is fixed text that does not vary
        /// with the culture.
        /// </summary>
        public static object CalcObjectList(IEnumerable objs)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            var lst = new List<object>(objs.Cast<object>());
            return lst.ToArray();
        }

        public String Description
        {
            get { return "#Objektliste#"; }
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
            get { return AggregationMode.ObjectList; }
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
