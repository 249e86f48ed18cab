namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of decoration elements (symbols and lines without data of their own).
    /// </summary>
    public interface ILogicalDecorationLayer : ILogicalLayer
    {
    }
}
