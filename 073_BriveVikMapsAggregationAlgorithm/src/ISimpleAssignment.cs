/*
 * Assigns a base key to a destination key in an AggregationStructure, optionally allowing delay,
 * with separate begin and end calls for complex assignments.
 */
using BriveVik.Maps.Aggregation.Physical;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

public interface ISimpleAssignment
{
  void DoAssignment(
    AggregationStructure destination,
    object baseKey,
    object destinationKey,
    bool allowDelay);

  void BeginComplexAssignment(AggregationStructure destination);

  void EndComplexAssignment(AggregationStructure destination);
}
