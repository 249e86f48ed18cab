using System;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// What a geo data format (<see cref="IGeoDataFormat.GetCapabilities"/>) can do. Names on the
    /// same value are the ones the different formats use for the same capability.
    /// </summary>
    [Flags]
    public enum GeoFormatCapabilities
    {
        None = 0,

        /// <summary>Existing files can be opened (so the format is file based).</summary>
        READ = FileBased | 0x1,
        CanRead = READ,
        Input = READ,
        OpenExisting = READ,

        /// <summary>New map files can be created (exported) in this format (so the format is file based).</summary>
        MapCreation = FileBased | 0x4,
        WRITE = MapCreation,
        /// <summary>
        /// New maps are created as one file that holds all layers (KML, GeoPackage, VRT): OGR's data
        /// source is that file (<see cref="DataSourceIsDirectory"/>).
        /// </summary>
        Creation = MapCreation | DataSourceIsDirectory,
        CreateNew = MapCreation,
        CanCreatePhysicalMap = MapCreation,

        /// <summary>Creation happens implicitly when the map is written.</summary>
        ImplictCreation = 0x8,

        /// <summary>The source is a file.</summary>
        FileBased = 0x10,
        CanHandleFilenames = FileBased,

        /// <summary>
        /// As its reader (OgrPhysicalMapCreator) takes it: set, OGR's data source is the chosen file
        /// itself; not set, OGR is given the file's folder and writes the file set there, one per
        /// layer, named after the chosen file (shapefile, MapInfo).
        /// </summary>
        DataSourceIsDirectory = 0x20,

        /// <summary>One layer per source.</summary>
        SingleLayer = 0x40,

        /// <summary>Several layers per source.</summary>
        MultipleLayer = 0x80,
        MultipleLayers = MultipleLayer,
        MultiLayer = MultipleLayer,

        /// <summary>The whole family of a map (all levels) is read and written together.</summary>
        WHOLE_FAMILY = 0x100,

        /// <summary>Browsing the map folders for files of this format is possible (so the format is file based).</summary>
        CanBrowse = FileBased | 0x200,
        HasBrowseContext = CanBrowse,

        /// <summary>Files of this format are found by browsing the map folders (so the format is file based).</summary>
        FileBasedBrowsable = FileBased | 0x400,
        BrowseFiles = FileBasedBrowsable,

        /// <summary>The format is never browsed.</summary>
        NotBrowsable = 0x800,

        /// <summary>The sources of the format are hierarchical.</summary>
        HierarchySupport = 0x1000,

        /// <summary>One file holds several geographies (so the format is file based).</summary>
        CanProvideMultipleGeographies = FileBased | 0x2000,

        /// <summary>The source provides routes (Leitwege).</summary>
        CanProvideLeitwege = 0x4000,

        /// <summary>Vector data.</summary>
        Vector = 0x8000,

        /// <summary>
        /// The format is usable in operation (not only for import): the file formats that name it in
        /// place of the default <see cref="FileBasedBrowsable"/> (GeoJSON, KML) stay browsable files
        /// and are created as one file (<see cref="Creation"/>, GeoJSON's creator factory).
        /// </summary>
        Operational = FileBasedBrowsable | Creation | 0x10000,

        /// <summary>Opened at run time (connection files).</summary>
        OpenRun = 0x20000,

        /// <summary>Layers have physical names and alias names.</summary>
        HasPhysicalLayerNames_HasAliasNames = 0x40000
    }
}
