namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>
    /// Return your contained Metrics array...
    /// </summary>
    public interface IMetricsArrayProperty
    {
        /// <summary>
        /// Get your metrics array here...
        /// </summary>
        /// <returns>metrics</returns>
        MetricsArray GetMetricsArray();
    }
}
