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
  /// <summary>Anzahl der Bausteine mit einem Wert.</summary>
  Count,
  /// <summary>Anzahl der Bausteine, ob mit Wert oder ohne.</summary>
  AnzahlBausteine,
  /// <summary>Anzahl der Bausteine, deren Wert ungleich 0 ist.</summary>
  NumberWithSpecificAttribute,
}
