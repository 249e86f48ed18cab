/*
 * Measures straight-line distances between map points. It converts them to meters with
 * MeterPerCoord and divides them by Normierungsfaktor for comparison. The same class also supplies
 * the centroid of a weighted point set.
 */
using System;
using System.Collections.Generic;

using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Luftlinienentfernung in Kartenkoordinaten. Vergleichbare Entfernungen sind die realen
    /// Entfernungen geteilt durch den <see cref="Normierungsfaktor"/>.
    /// </summary>
    public class EuklidischeDistanz : IDistanceCalculation, ICentroidCalculation, INeedsMeterPerCoord
    {
        public float Normierungsfaktor { get; set; } = 1;

        /// <summary>
        /// Meters per coordinate unit; real distances are given in meters.
        /// </summary>
        public double MeterPerCoord { get; set; } = 1;

        public double GetRealDistance(PointF from, PointF to)
        {
            // The differences are taken in double: (0,0) to (3,4) gives 5 coordinate units, which
            // is 50 meters with MeterPerCoord 10.
            double dx = (double)to.X - from.X;
            double dy = (double)to.Y - from.Y;
            return Math.Sqrt(dx * dx + dy * dy) * MeterPerCoord;
        }

        public double GetComparableDistance(PointF from, PointF to)
        {
            double d = GetRealDistance(from, to);
            // A factor of 0 leaves the distance unscaled instead of dividing by zero; with a
            // factor of 2, 50 becomes 25.
            return Normierungsfaktor == 0 ? d : d / Normierungsfaktor;
        }

        /// <summary>
        /// Gewichteter Mittelpunkt; sind alle Gewichte 0, der ungewichtete Mittelpunkt.
        /// </summary>
        public PointF CalcWeightedCentroid(IEnumerable<WeightedPoint> weightedPoints)
        {
            double sx = 0, sy = 0, sw = 0, ux = 0, uy = 0;
            int n = 0;
            if (weightedPoints != null)
            {
                foreach (var wp in weightedPoints)
                {
                    // Null entries are skipped and not counted in n.
                    if (wp == null)
                        continue;
                    sx += wp.Point.X * wp.Weight;
                    sy += wp.Point.Y * wp.Weight;
                    sw += wp.Weight;
                    ux += wp.Point.X;
                    uy += wp.Point.Y;
                    n++;
                }
            }
            if (n == 0)
                return PointF.Empty;
            // (0,0) with weight 1 and (4,0) with weight 3 give (3,0). With both weights 0 the
            // result is the plain mean, (2,0). No points give PointF.Empty.
            if (sw == 0)
                return new PointF((float)(ux / n), (float)(uy / n));
            return new PointF((float)(sx / sw), (float)(sy / sw));
        }

        public PointF CalcCentroid(IEnumerable<WeightedPoint> weightedPoints)
        {
            // The centroid asked for through ICentroidCalculation is the same weighted one.
            return CalcWeightedCentroid(weightedPoints);
        }
    }
}
