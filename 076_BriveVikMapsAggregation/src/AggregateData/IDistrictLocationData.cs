namespace BriveVik.Maps.Aggregation.AggregateData
{
    using BriveVik.Drawing;

    /// <summary>
    /// Aggregatedaten eines positionierten Distrikts.
    /// </summary>
    public interface IDistrictLocationData : IDistrictData
    {
        /// <summary>
        /// Positionsangabe des Distrikt (X = Länge, Y = Breite in Grad, WGS84).
        /// </summary>
        PointF? Position { get; set; }
    }
}
