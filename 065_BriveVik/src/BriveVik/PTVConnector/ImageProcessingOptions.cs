namespace BriveVik.PTVConnector
{
    /// <summary>Specifies which image types ("layers") must be rendered by the MapServer.</summary>
    public enum ImageProcessingOptions
    {
        /// <summary>
        /// The map server sends the whole map as one bitmap.
        /// </summary>
        PureBitmap,
        /// <summary>The map server decides whether an image layer or vector	information is transferred, e.g. standard images are transferred via an image layer, thematic	layers via vector information.</summary>
        Mixed,
        /// <summary>A simplified image format (simple vector information) is used for all layers.</summary>
        PureMetafile,
        /// <summary>
        /// Set to 10 so it stays apart from the sequential modes 0 to 2.
        /// </summary>
        Automatic = 10,
    }
}
