namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// No member is zero, so an uninitialised value matches no unit.
    /// </summary>
    public enum DistanceResultUnits
    {
        // place them away from the EuclideanPythagorasimethod to avoid comparing comparable distance values with
        // real distance values.
        // Direct
        Meters = 0x0004,
        Kilometers = 0x0006,

        // Travel time
        Seconds = 0x1000,
        Minutes = 0x1001,
        Hours = 0x1002
    }
}
