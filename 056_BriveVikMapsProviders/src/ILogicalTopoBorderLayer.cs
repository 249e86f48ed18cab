namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Topological border layer; the property below tells how to read its element geometry.
    /// </summary>
    public interface ILogicalTopoBorderLayer : ILogicalDeadBorderLayer
    {
        #region Interface ILogicalTopoBorderLayer

        // Handelt es sich bei den Elementen um Linien oder um Flächen?
        bool BordersArePolygons { get; }

        #endregion Interface ILogicalTopoBorderLayer
    }

}
