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
        AllExceptLayerElements = 3,
        Subset = 4,
        Local = 5,
        Model = 6,
        Generic = 7,
        Undefinded = 8,
        ViewField = 9,

        // Other names the callers use for the values above.
        None = Complete,
        All = Complete,
        FirstLayerElements = Partial,
    }
}
