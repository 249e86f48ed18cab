namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of the texts placed along borders.
    /// </summary>
    public interface ILogicalBordertextLayer : ILogicalLayer
    {
    }
}
