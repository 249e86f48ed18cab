namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer of borders that are not the outlines of areas of a layer in the same map ("dead"
    /// borders: coast lines, outer borders, decoration lines).
    /// </summary>
    public interface ILogicalDeadBorderLayer : ILogicalLayer
    {
        #region Interface ILogicalDeadBorderLayer

        BorderPaintHandler BorderPaint { get; set; }

        bool SupportsCallbackPaint { get; }

        #endregion
    }
}
