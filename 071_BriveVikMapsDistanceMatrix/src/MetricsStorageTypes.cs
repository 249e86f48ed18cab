namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>
    /// How namy expensive bytes do you want to allocate for metrics?...
    /// </summary>
    public enum MetricsStorageTypes
    {
        /// <summary>
        /// 8 byte storage, 70V accuracy
        /// </summary>
        Double,

        /// <summary>
        /// 4 byte storage, 7V accuracy, max approx 4.300.000.000
        /// </summary>
        Single,

        /// <summary>
        /// 4 byte storage, +-2,147,483,647
        /// </summary>
        Integer,

        /// <summary>
        /// 2 byte storage +-32,767
        /// </summary>
        Short,
    }
}
