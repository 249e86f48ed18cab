namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Commonly used identifiers for accessing argument lists of connection strings.
    /// </summary>
    public class ConnectionStringParts
    {
        /// <summary>
        /// The physical data name source e.g. filename
        /// </summary>
        public const string DSN = "DSN";

        /// <summary>
        /// For providers, the opening mode is keyword "Mode".
        /// </summary>
        public const string Mode = "Mode";

        /// <summary>
        /// The projection settings are identified by ProjectionSettings.
        /// </summary>
        public const string ProjectionSettings = "ProjectionSettings";


        /// <summary>
        /// Gets the name of the controller setting used for telling whether to check filename.
        /// </summary>
        /// <value>
        /// The name of the check filename controller setting.
        /// </value>
        public const string CheckFilename = "CheckFilename";
        /// <summary>
        /// These identifiers are matched as keys in connection string argument lists, so changing a
        /// value breaks strings that are already stored.
        /// </summary>
        public const string Key = "Key";

        /// <summary>
        /// The layer is identified by Layer.
        /// </summary>
        public const string Layer = "Layer";


        /// <summary>
        /// Provider identifier is "Provider"
        /// </summary>
        /// <value>
        ///   <placeholder>The provider is identified by Provider.</placeholder>
        /// </value>
        public const string Provider = "Provider";

        /// <summary>
        /// BaseLayer must used when overlaying physical maps.
        /// </summary>
        public const string BaseLayer = "Base-Layer";

        /// <summary>
        /// <para>
        /// Optional. Stream parameter, e.g. stream from raster  provider.</para>
        /// <para>StreamId acts as the new Logical Layer name (which must be unique). A stream may be visible i.e. has a default value of 1 when omitted. However this
        /// value is overridden by Layer if added to PhysicalMap context.</para>
        /// <para>Previously setting the logical layer name has been setup in PhysicalMap, but this proved unnecessary when a providers may provide more than one layer
        /// being sourced from a single stream.</para>
        /// </summary>
        public const string Stream = "Stream";

        /// <summary>
        /// Keys used for grouping and uniqueness of layers within connection strings.
        /// </summary>
        public const string GroupName = "Groupname";
        public const string Unique = "Unique";

        /// <summary>
        /// Style holds a nested argument list whose keys are StyleId, StyleLink and StyleTitle.
        /// </summary>
        public const string Style = "Style";
        /// <summary>
        /// These three keys only apply inside the nested Style value, not at the top level of a
        /// connection string.
        /// </summary>
        public const string StyleId = "Id";
        public const string StyleLink = "Link";
        public const string StyleTitle = "Title";

        /// <summary>
        /// Scale limits, drawing order and attribution keys for a layer.
        /// </summary>
        public const string ScaleMin = "ScaleMin";
        public const string ScaleMax = "ScaleMax";
        public const string ZOrder = "ZOrder";
        public const string Attribution = "Attribution";

        /// <summary>
        /// Optional caption for layer. When given, overrrides LayerCaption on logical level.
        /// </summary>
        public const string LayerCaption = "LayerCaption";

        /// <summary>
        /// Column in table that contains keys.
        /// </summary>
        public const string KeyColumn = "KeyColumn";

        /// <summary>
        /// Column in table that contains names. Optional.
        /// </summary>
        public const string NameColumn = "NameColumn";

        /// <summary>
        /// (Sinuglar) name that is used to geographic data like a GeoDatabase entity class.
        /// </summary>
        public const string EntityName = "EntityName";

        /// <summary>
        /// <para>Extracted usage of the map.</para>
        /// </summary>
        public const string Usage = "Usage";

        /// <summary>
        /// Parameter used to cinter a list in archives. -1 (usually) for all dirs in an archive. -2 for nothing, i.e. the map file in the root of the archives; 
        /// 0 for concrete folder.
        /// </summary>
        public const string Dir = "Dir";

        /// <summary>
        /// Blocksatzgröße
        /// </summary>
        public const string PAGE_SIZE = "PAGE_SIZE";

        /// <summary>
        /// Stream parameter, e.g. embedded streams - contained within a folder? "IsEmbedded"
        /// </summary>
        public const string IsEmbedded = "IsEmbedded";

        /// <summary>
        /// Optional stream option for setting a path.
        /// </summary>
        public const string Path = "Path";

        /// <summary>
        /// Values accepted for the Mode key; IsInfoMode checks whether the mode contains Info.
        /// </summary>
        public class OpenModes
        {
            /// <summary>
            /// For providers, the opening mode is keyword "Info".
            /// </summary>
            public const string Info = "Info";
        }
    }
}
