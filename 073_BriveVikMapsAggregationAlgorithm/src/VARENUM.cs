#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

/// <summary>
/// The variant type tags (VARTYPE, two bytes as in the native VARIANT) that the data cache sets and reads.
/// </summary>
public enum VARENUM : ushort
{
  VT_EMPTY = 0,
  VT_NULL = 1,
  VT_I4 = 3,
  VT_R8 = 5,
}
