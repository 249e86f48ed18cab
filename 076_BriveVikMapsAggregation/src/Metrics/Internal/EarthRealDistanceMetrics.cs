using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Metrics.Internal
{
    /// <summary>
    /// Reale Entfernung auf der Erde (WGS84-Ellipsoid) zwischen zwei Punkten im Koordinatensystem
    /// <see cref="SpatialReference"/>; ohne Koordinatensystem gelten die Koordinaten als Meter.
    /// Vergleichbare Entfernungen sind die realen Entfernungen geteilt durch den <see cref="Normierungsfaktor"/>.
    /// </summary>
    public class EarthRealDistanceMetrics : IDistanceCalculation
    {
        public EarthRealDistanceMetrics(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public SpatialReference SpatialReference { get; private set; }

        public float Normierungsfaktor { get; set; } = 1;

        public double GetRealDistance(PointF from, PointF to)
        {
            return DistanceCalculation.CalcDistance(from, to, SpatialReference);
        }

        public double GetComparableDistance(PointF from, PointF to)
        {
            double d = GetRealDistance(from, to);
            return Normierungsfaktor == 0 ? d : d / Normierungsfaktor;
        }

        /// <summary>
        /// Gewichteter Mittelpunkt in Kartenkoordinaten; sind alle Gewichte 0, der ungewichtete Mittelpunkt.
        /// </summary>
        public PointF CalcWeightedCentroid(IEnumerable<WeightedPoint> weightedPoints)
        {
            double sx = 0, sy = 0, sw = 0, ux = 0, uy = 0;
            int n = 0;
            if (weightedPoints != null)
            {
                foreach (var wp in weightedPoints)
                {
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
            if (sw == 0)
                return new PointF((float)(ux / n), (float)(uy / n));
            return new PointF((float)(sx / sw), (float)(sy / sw));
        }
    }
}
