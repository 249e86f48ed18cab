namespace BriveVik.Maps.Aggregation.AggregateData
{
    using BriveVik.Drawing;

    /// <summary>
    /// Aggregatedaten eines positionierten Distrikts.
    /// </summary>
    public interface IDistrictLocationData : IDistrictData
    {
        /// <summary>
        /// Positionsangabe des Distrikt, z.B. in Metern.
        /// </summary>
        PointF? Position { get; set; }
    }
}
