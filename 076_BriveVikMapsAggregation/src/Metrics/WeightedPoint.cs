using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Punkt mit Gewicht für die Schwerpunktberechnung; ohne Angabe zählt ein Punkt einfach.
    /// </summary>
    public class WeightedPoint
    {
        public PointF Point { get; set; }

        public double Weight { get; set; } = 1.0;
    }
}
