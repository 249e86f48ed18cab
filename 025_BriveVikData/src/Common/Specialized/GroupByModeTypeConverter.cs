/*
 * Type converter that offers the GroupByMode values with localized display texts, handing the
 * modes and their texts to the base converter as two parallel arrays. Each text belongs to the
 * mode at the same position, so entries must be added, removed or reordered in both arrays
 * together.
 */
using System;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.Aggregation;
using BriveVik.Data.Common.Properties;

namespace BriveVik.Data.Common.Specialized
{
    public class GroupByModeTypeConverter :
      KlartextTypeConverter
    {
        /// <summary>
        /// Group takes its text from the general resources, while every aggregate mode uses the
        /// aggregation resources.
        /// </summary>
        public GroupByModeTypeConverter()
            : base(
            new object[]
        {      
          GroupByMode.Group,
          GroupByMode.Average,
          GroupByMode.Count,
          GroupByMode.CountValues,
          GroupByMode.First,
          GroupByMode.Last,
          GroupByMode.Maximum,
          GroupByMode.Median,
          GroupByMode.Minimum,
          GroupByMode.MostOften,
          GroupByMode.Sum,
          GroupByMode.CountDistinct,
          GroupByMode.KommaSeparatedList,
          GroupByMode.SeparatedList
        },
            new string[]
        {         
          Resources.GroupBy,
          Aggregation_Resources.Durchschnitt,
          Aggregation_Resources.AnzahlRecords,
          Aggregation_Resources.AnzahlWerte,
          Aggregation_Resources.ErsterWert,
          Aggregation_Resources.LetzterWert,
          Aggregation_Resources.Maximum,
          Aggregation_Resources.Median,
          Aggregation_Resources.Minimum,
          Aggregation_Resources.HaeufigsterWert,
          Aggregation_Resources.Summe,
          Aggregation_Resources.CountDistinct,
          Aggregation_Resources.ListeKommaSepariert,
          Aggregation_Resources.Liste
        })
        {
        }
    }
}
