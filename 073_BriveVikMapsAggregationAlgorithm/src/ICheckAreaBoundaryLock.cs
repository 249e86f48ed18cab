/*
 * Reports whether the boundary for a key in an AggregationStructure is locked.
 */
using BriveVik.Maps.Aggregation.Physical;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

public interface ICheckAreaBoundaryLock
{
  bool IsBoundaryLocked(AggregationStructure ast, object key);
}
