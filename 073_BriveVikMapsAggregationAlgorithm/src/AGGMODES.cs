using System;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

/// <summary>
/// Serializable, so renaming or reordering members changes stored values; sum adds, first keeps the
/// initial value.
/// </summary>
[Serializable]
public enum AGGMODES
{
  AGGMODE_SUM,
  AGGMODE_FIRST,
  /// <summary>Anzahl der Bausteine mit einem Wert.</summary>
  AGGMODE_COUNT,
  /// <summary>Anzahl der Bausteine, ob mit Wert oder ohne.</summary>
  AGGMODE_ANZAHLBAUSTEINE,
  /// <summary>Anzahl der Bausteine, deren Wert ungleich 0 ist.</summary>
  AGGMODE_NUMBERWITHSPECIFICATTRIBUTE,
}
