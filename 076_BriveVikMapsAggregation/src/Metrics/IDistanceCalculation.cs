using Drawing = BriveVik.Drawing;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// Schnittstelle für einen Distanzkalkulator.
  /// </summary>
  public interface IDistanceCalculation
    {
    #region Properties

    /// <summary>
    /// Scales real distances only. Comparable distances must never be compared with real ones or
    /// with values from another calculation.
    /// </summary>
    float Normierungsfaktor { get; set; }

    #endregion

    #region Operations
    /// <summary>
    /// Abstandswert, der nur quantitative Vergleiche von betreffender Distanzberechnung erlaubt.
    /// Beste Performanz
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    double GetComparableDistance(Drawing.PointF from, Drawing.PointF to);

    /// <summary>
    /// Tatsächliche Distanz zwischen 2 Punkten. Kann ggf. noch mal
    /// um den <see cref="Normierungsfaktor"/> durch Weglängenmessung im DLM korrigiert werden.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    double GetRealDistance(Drawing.PointF from, Drawing.PointF to);

    Drawing.PointF CalcWeightedCentroid(IEnumerable<WeightedPoint> weightedPoints);
    #endregion
  }
}
