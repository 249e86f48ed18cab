/*
 * Tags a location as LocTyp_Distrikt, LocTyp_AndererStandort or LocTyp_Oberbegriff, numbered 0 to
 * 2.
 */
using System;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

[Serializable]
public enum LocationTyp
{
  LocTyp_Distrikt,
  LocTyp_AndererStandort,
  LocTyp_Oberbegriff,
}
