namespace BriveVik.Maps.Providers.Browsing
{
    /// <summary>
    /// Reports whether a map and its layers were added, removed or refreshed.
    /// </summary>
    public delegate void BrowseResultChangedHandler(object sender, BrowseResultChanges changes, BrowseResult map, System.Collections.Generic.List<BrowseResult> layers);

    public enum BrowseResultChanges
    {
        add,
        remove,
        refresh,

        // Other names the callers use for the values above.
        Add = add,
        Delete = remove
    }
}
