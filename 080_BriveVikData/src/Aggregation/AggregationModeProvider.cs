/*
 * Maps AggregationMode enum values to shared IAggregationMode objects and back. The fourteen
 * static instances are created once with the class. GetAggregationModeObject,
 * GetAggregationModeObjects and the culture-switching description lookup all hand them out, so
 * every caller receives the same object for a given mode. GetAggregationModes gives a fixed list
 * of enum values, GetAggregationModeObjects filters the instances by input type, and
 * IsInternalAggregationMode reads the enum's Browsable attributes through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.MultiLanguage;

namespace BriveVik.Data.Aggregation
{
    public static class AggregationModeProvider
    {
        // Motivation for static Instances: The implementations of IAggregationMode should have
        // no instance variables
        private static Sum s_sum = new();
        private static Average s_avg = new();
        private static Minimum s_min = new();
        private static Maximum s_max = new();
        private static First s_first = new();
        private static Last s_last = new();
        private static Median s_median = new();
        private static Often s_often = new();
        private static CountRecords s_countRec = new();
        private static CountValues s_countVal = new();
        /// <summary>
        /// SeparatedList exposes a settable Separator, so changing it on this shared instance
        /// changes the output for every caller that gets it from this provider; its separator is
        /// taken from the UI culture current when this class is initialized.
        /// </summary>
        private static SeparatedList s_sepList = new();
        private static ObjectList s_objList = new();
        private static CountDistinct s_countDistinct = new();
        private static KommaSeparatedList s_kommaSeparatedList = new();

        /// <summary>
        /// Returns true when the enum member carries [Browsable(false)]; members with no Browsable
        /// attribute or with Browsable(true) count as public. The lookup goes by the member name
        /// from ToString, so am must be a named member: an undefined numeric value yields a numeric
        /// string, GetMember finds nothing and entries[0] throws.
        /// </summary>
        public static bool IsInternalAggregationMode(AggregationMode am)
        {
            var entries = typeof(AggregationMode).GetMember(am.ToString());
            var browsableAttributes = entries[0].GetCustomAttributes(typeof(BrowsableAttribute), false);
            if (browsableAttributes == null)
            {
                return false;
            }

            foreach(Attribute attr in browsableAttributes)
            {
                if (attr is BrowsableAttribute ba)
                {
                    if (!ba.Browsable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static IAggregationMode GetAggregationModeObject(AggregationMode am)
        {
            // Any value without its own case falls through to the default and gets the Sum object.
            switch (am)
            {
                case AggregationMode.Average:
                    return s_avg;
                case AggregationMode.Minimum:
                    return s_min;
                case AggregationMode.Maximum:
                    return s_max;
                case AggregationMode.First:
                    return s_first;
                case AggregationMode.Last:
                    return s_last;
                case AggregationMode.Median:
                    return s_median;
                case AggregationMode.MostOften:
                    return s_often;
                case AggregationMode.Count:
                    return s_countRec;
                case AggregationMode.CountValues:
                    return s_countVal;
                case AggregationMode.CountDistinct:
                    return s_countDistinct;
                case AggregationMode.SeparatedList:
                    return s_sepList;
                case AggregationMode.ObjectList:
                    return s_objList;
                case AggregationMode.KommaSeparatedList:
                    return s_kommaSeparatedList;
                case AggregationMode.Sum:
                default:
                    return s_sum;
            }
        }

        public static AggregationMode[] GetAggregationModes()
        {
            // Fixed order with First leading; it is not the same order that
            // GetAggregationModeObjects uses, so the two results do not line up by index.
            return new AggregationMode[] {
                AggregationMode.First,
                AggregationMode.Sum,
                AggregationMode.Average,
                AggregationMode.Minimum,
                AggregationMode.Maximum,
                AggregationMode.Last,
                AggregationMode.Median,
                AggregationMode.MostOften,
                AggregationMode.Count,
                AggregationMode.CountValues,
                AggregationMode.CountDistinct,
                AggregationMode.SeparatedList,
                AggregationMode.ObjectList,
                AggregationMode.KommaSeparatedList
            };
        }

        /// <summary>
        /// With dataType null every instance below is included unfiltered; otherwise each is kept
        /// only if its CanUseFor accepts the type. First is added unconditionally, so the result
        /// always has at least one entry and at most thirteen, and the ObjectList instance is never
        /// offered here. The count modes always return true from CanUseFor and so appear for every
        /// type, while Maximum and both list modes require an IComparable match.
        /// </summary>
        public static IAggregationMode[] GetAggregationModeObjects(Type? dataType)
        {
            List<IAggregationMode> aggModes = new List<IAggregationMode>();
            aggModes.Add(s_first); // always at the beginning of the list
            if ((dataType == null) || (s_sum.CanUseFor(dataType)))
            {
                aggModes.Add(s_sum);
            }
            if ((dataType == null) || (s_avg.CanUseFor(dataType)))
            {
                aggModes.Add(s_avg);
            }
            if ((dataType == null) || (s_countVal.CanUseFor(dataType)))
            {
                aggModes.Add(s_countVal);
            }
            if ((dataType == null) || (s_countRec.CanUseFor(dataType)))
            {
                aggModes.Add(s_countRec);
            }
            if ((dataType == null) || (s_countDistinct.CanUseFor(dataType)))
            {
                aggModes.Add(s_countDistinct);
            }
            if ((dataType == null) || (s_last.CanUseFor(dataType)))
            {
                aggModes.Add(s_last);
            }
            if ((dataType == null) || (s_min.CanUseFor(dataType)))
            {
                aggModes.Add(s_min);
            }
            if ((dataType == null) || (s_max.CanUseFor(dataType)))
            {
                aggModes.Add(s_max);
            }
            if ((dataType == null) || (s_median.CanUseFor(dataType)))
            {
                aggModes.Add(s_median);
            }
            if ((dataType == null) || (s_often.CanUseFor(dataType)))
            {
                aggModes.Add(s_often);
            }
            if ((dataType == null) || (s_sepList.CanUseFor(dataType)))
            {
                aggModes.Add(s_sepList);
            }
            if ((dataType == null) || (s_kommaSeparatedList.CanUseFor(dataType)))
            {
                aggModes.Add(s_kommaSeparatedList);
            }
            return aggModes.ToArray();
        }

        /// <summary>
        /// Finds the mode whose Description equals sAggMode by temporarily switching the static
        /// Aggregation_Resources.Culture, which every Description getter reads. German texts are
        /// tried first and English texts second. For example, a string equal to the English
        /// resource for Average fails the de-DE pass and matches in the en-US pass. If nothing
        /// matches, First is returned and no error is raised.
        /// </summary>
        public static AggregationMode GetAggModeByDescription(string sAggMode)
        {
            Array ams = Enum.GetValues(typeof(AggregationMode));
            // The caller's culture is saved here and put back in the finally block, which also
            // runs on the early returns inside both loops.
            var resCulture = Aggregation_Resources.Culture;
            try
            {
                Aggregation_Resources.Culture = new System.Globalization.CultureInfo("de-DE");
                foreach (AggregationMode am in ams)
                {
                    var amo = GetAggregationModeObject(am);
                    if (amo.Description == sAggMode)
                    {
                        return am;
                    }
                }
                Aggregation_Resources.Culture = new System.Globalization.CultureInfo("en-US");
                foreach (AggregationMode am in ams)
                {
                    var amo = GetAggregationModeObject(am);
                    if (amo.Description == sAggMode)
                    {
                        return am;
                    }
                }
            }
            finally
            {
                Aggregation_Resources.Culture = resCulture;
            }
            // Reached only when neither culture pass found a matching description.
            return AggregationMode.First;
        }
    }
}
