using Drawing = BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// A distance calculation may also be used in batch mode on a large number of points
  /// This interface supplies the required methods.
  /// </summary>
  public interface IDistanceCalculationBatch : IDistanceCalculation
    {
    /// <summary>
    /// Create one context per batch and pass it to every call below. Its cache options fix which
    /// endpoint's data can be reused across calls.
    /// </summary>
    IDistanceCalculationBatchContext CreateBatchContext(CacheOptions cacheOptions);

    /// <summary>
    /// Abstandswert, der nur quantitative Vergleiche von betreffender Distanzberechnung erlaubt.
    /// Beste Performanz
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    double GetComparableDistance(Drawing.PointF from, Drawing.PointF to, IDistanceCalculationBatchContext batchContext);

    /// <summary>
    /// Tatsächliche Distanz zwischen 2 Punkten
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    double GetRealDistance(Drawing.PointF from, Drawing.PointF to, IDistanceCalculationBatchContext batchContext);
    }
}
