using System;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

/// <summary>
/// Serializable; member order fixes the stored values, Sum is 0 and First is 1.
/// </summary>
[Serializable]
public enum DataSourceAdapterAggregationModes
{
  Sum,
  First,
}
