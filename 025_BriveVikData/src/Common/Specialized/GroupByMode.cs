/*
 * Selects how grouped rows are combined: -1 groups, 0 to 9 aggregate values, and 32 to 34 count.
 * All other names are aliases that share these numbers.
 */
namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// The TypeConverter attribute makes code that converts through TypeDescriptor, such as a
    /// property grid, use GroupByModeTypeConverter.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(GroupByModeTypeConverter))]
    public enum GroupByMode
    { Group = -1, Sum = 0, Average = 1, Minimum = 2, Maximum = 3, First = 4, Last = 5, Median = 6, MostOften = 7, Count = 32, CountValues = 33, CountDistinct = 34, KommaSeparatedList = 8, SeparatedList = 9,
      // Further names the callers use for the values above.
      GroupBy = Group, Key = Group, Default = Group, GroupByFlag = Group, GroupByEnabledFlag = Group, GroupByArea = Group, GroupByLongValue = Group, IntelligentDescending = Group,
      /// <summary>
      /// Aliases share a number, so no switch can use both names as case labels, and ToString may
      /// return either name. For example, Hide, Ignore and First are all 4.
      /// </summary>
      Aggregation_First = First, FirstFixedOrder = First, Nothing = First, Hide = First, Ignore = First,
      ConcatenateDistinctValuesContentAsc = SeparatedList }
}
