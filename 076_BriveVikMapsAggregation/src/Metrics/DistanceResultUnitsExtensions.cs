namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Tells the two families of <see cref="DistanceResultUnits"/> apart: lengths (direct
    /// distances) and travel times.
    /// </summary>
    public static class DistanceResultUnitsExtensions
    {
        /// <summary>
        /// True for the length units (metres, kilometres).
        /// </summary>
        public static bool IsMetric(this DistanceResultUnits unit)
        {
            return unit == DistanceResultUnits.Meters || unit == DistanceResultUnits.Kilometers;
        }

        /// <summary>
        /// True for the travel time units (seconds, minutes, hours).
        /// </summary>
        public static bool IsTemporal(this DistanceResultUnits unit)
        {
            return unit == DistanceResultUnits.Seconds || unit == DistanceResultUnits.Minutes || unit == DistanceResultUnits.Hours;
        }
    }
}
