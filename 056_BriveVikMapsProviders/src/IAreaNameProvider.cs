namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Element that knows the name of the area it belongs to (e.g. an area text or a feature with a
    /// name column).
    /// </summary>
    public interface IAreaNameProvider
    {
        string AreaName { get; }
    }
}
