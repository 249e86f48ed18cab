namespace BriveVik.Maps.Providers.Browsing
{
    /// <summary>
    /// Style is pinned to 4; leave value 3 unused so stored values keep their meaning.
    /// </summary>
    public enum BrowseResultType
    {
        PhysicalMap,
        PhysicalLayer,
        PhysicalMapCollection,
		Style = 4
    }
}
