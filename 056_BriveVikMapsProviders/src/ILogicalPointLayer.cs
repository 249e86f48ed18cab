namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of point elements (locations, point features).
    /// </summary>
    public interface ILogicalPointLayer : ILogicalLayer
    {
    }
}
