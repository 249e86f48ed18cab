using System.Collections.Generic;
using Drawing = BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// Schnittstelle für einen Algorithmus, der aus einer Liste mit Punkten den gewichteten Schwerpunkt errechnet
  /// </summary>
  public interface ICentroidCalculation
    {
    #region Operations

    /// <summary>
    /// Points with larger weight pull the result toward them. All-zero weights leave it undefined.
    /// </summary>
    Drawing.PointF CalcCentroid(IEnumerable<WeightedPoint> weightedPoints);

    #endregion
}
}
