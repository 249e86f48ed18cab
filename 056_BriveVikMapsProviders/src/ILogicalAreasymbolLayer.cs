namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of the symbol points of areas.
    /// </summary>
    public interface ILogicalAreasymbolLayer : ILogicalLayer
    {
    }
}
