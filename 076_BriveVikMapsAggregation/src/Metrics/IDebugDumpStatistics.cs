namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// simple debugging interface
    /// </summary>
    public interface IDebugDumpStatistics
    {
        /// <summary>
        /// dumps statistics to trace
        /// </summary>
        void DumpStatistics();
    }
}
