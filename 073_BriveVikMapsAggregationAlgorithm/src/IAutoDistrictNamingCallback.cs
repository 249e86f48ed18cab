/*
 * Callback through which an implementer receives a progress value as a long.
 */
#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

public interface IAutoDistrictNamingCallback
{
  void AutoDistictNamingPercentReady(long l);
}
