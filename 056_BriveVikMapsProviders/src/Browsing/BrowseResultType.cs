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
		Style = 4,
        Unknown = 5,

        // Other names the callers use for the values above.
        Map = PhysicalMap,
        MapService = PhysicalMap,
        DatasourceData = PhysicalMap,
        Success = PhysicalMap,
        // The MELRANIA browser's cache marks a map's description (one per tier) with it, ahead of its layers.
        VERZEICHNIS = PhysicalMap,
        Layer = PhysicalLayer,
        Ebene = PhysicalLayer,
        EBENE = PhysicalLayer,
        PhysicalMapLayer = PhysicalLayer,
        SingleLayer = PhysicalLayer,
        LayerData = PhysicalLayer,
        Leaf = PhysicalLayer,
        Directory = PhysicalMapCollection,
        Container = PhysicalMapCollection,
        Gruppe = PhysicalMapCollection,
        unknown = Unknown
    }
}
