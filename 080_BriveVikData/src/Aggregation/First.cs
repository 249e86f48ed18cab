/*
 * Picks the first real value of a sequence and falls back to its very first element when every
 * element is null or DBNull.
 */
using System;
using System.Collections;
using BriveVik.Common.MultiLanguage;
using BriveVik.Common;

namespace BriveVik.Data.Aggregation
{
    public class First : IAggregationMode
    {
        #region IAggregationMode-Members

        public object Calc(IEnumerable objs)
        {
            return CalcFirst(objs);
        }

        /// <summary>
        /// Examples: null, DBNull, 5 gives 5; DBNull, null gives DBNull; an empty sequence gives
        /// null. The fallback loop enumerates objs a second time, so the source must be
        /// re-enumerable.
        /// </summary>
        public static object? CalcFirst(IEnumerable objs)
        {
            if (objs == null)
                throw new ArgumentNullException();

            var values = objs.GetNonNullValues();
            foreach (object obj in values)
            {
                return obj; // das erste Objekt
            }
            // Versuch, DBNull-Values zu returnen, wenn keine echten Werte vorhanden sind:
            foreach(var objNull in objs)
            {
                return objNull;
            }
            return null;
        }

        public string Description => Aggregation_Resources.ErsterWert;

        public Type ResultType(Type inputType) => inputType;

        public bool CanUseFor(Type t)
        {
            return true;
        }

        public AggregationMode AggregationMode
        {
            get { return AggregationMode.First; }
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
