/*
 * Turns a sequence into one string of its distinct non-null values in sorted order, joined by a
 * separator. SeparatedList takes the separator from the UI culture, while KommaSeparatedList
 * replaces it with a fixed comma and space. Both share the static CalcSeparatedList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.MultiLanguage;

namespace BriveVik.Data.Aggregation
{
    public class SeparatedList : IAggregationMode
    {
        #region IAggregationMode-Implementierung
        /// <summary>
        /// Read once when the instance is constructed, so a later change of CurrentUICulture does
        /// not affect an existing instance.
        /// </summary>
        protected string m_separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;

        public string Separator
        {
            get { return m_separator; }
            set { m_separator = value; }
        }

        public Object Calc(IEnumerable objs)
        {
            return CalcSeparatedList(objs, m_separator);
        }

        /// <summary>
        /// A null sequence throws before the try block. Any exception inside the block, such as
        /// Sort failing on values that cannot be compared with each other or a throwing ToString,
        /// yields an empty string instead of a partial list.
        /// </summary>
        public static Object CalcSeparatedList(IEnumerable objs, string separator)
        {
            if (objs == null)
            {
                throw new ArgumentNullException();
            }
            try
            {
                IEnumerable<Object> values = objs.GetNonNullValues().Cast<Object>();
                var lst = new List<Object>(values);
                lst.Sort();
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < lst.Count; i++)
                {
                    if (NullValues.IsNotNullValue(lst[i]))
                    {
                        // Sorting groups equal values together, so skipping a value that Equals
                        // its predecessor removes all duplicates. For example, "b", "a", null, "b"
                        // with ", " gives "a, b".
                        if ((i <= 0) || !lst[i].Equals(lst[i - 1]))
                        {
                            // The separator goes only between items, never before the first.
                            if (sb.Length > 0)
                            {
                                sb.Append(separator);
                            }
                            sb.Append(lst[i].ToString());
                        }
                    }
                }
                return sb.ToString();
            }
            // RString benutzt MultiLanguage und CommonButtons... das verursacht zyklische Abhängigkeiten
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public virtual String Description
        {
            get { return Aggregation_Resources.Liste; }
        }

        public Type ResultType(Type inputType)
        {
            return typeof(String);
        }

        public bool CanUseFor(Type t)
        {
            return LTComponentHelper.MatchType(t, typeof(IComparable));
        }

        public virtual AggregationMode AggregationMode
        {
            get { return AggregationMode.SeparatedList; }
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

    public class KommaSeparatedList : SeparatedList
    {
        /// <summary>
        /// The base field initializer has already set the culture's separator; this constructor
        /// body runs after it and overwrites it, so the result does not depend on the culture.
        /// </summary>
        public KommaSeparatedList()
        {
            m_separator = ", ";
        }

        public override AggregationMode AggregationMode
        {
            get { return AggregationMode.KommaSeparatedList; }
        }

        public override String Description
        {
            get { return Aggregation_Resources.ListeKommaSepariert; }
        }

    }
}
