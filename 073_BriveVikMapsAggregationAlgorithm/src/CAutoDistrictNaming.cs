using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    using BriveVik.Maps.Aggregation.Abstractions;

    /// <summary>
    /// Declared without members.
    /// </summary>
    public class CAutoDistrictNaming
    {
    }
}
