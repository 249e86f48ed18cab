namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Distriktdatenspeicher, dessen Distrikte eine Position haben (<see cref="IDistrictLocationData"/>).
    /// </summary>
    public interface IDistrictLocationDataProvider : IDistrictDataProvider
    {
    }
}
