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
}
