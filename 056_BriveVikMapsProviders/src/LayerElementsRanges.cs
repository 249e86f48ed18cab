namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Extent of an element list: the whole layer, exactly what was requested, or only part of it.
    /// </summary>
    public enum LayerElementsRanges : int
    {
        Complete = 0,
        AsRequested = 1,
        Partial = 2,
    }
}
