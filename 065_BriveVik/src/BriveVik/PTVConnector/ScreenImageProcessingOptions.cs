namespace BriveVik.PTVConnector
{
    /// <summary>Determines how the bitmap image is prepared by the client.</summary>
    public enum ScreenImageProcessingOptions
    {
        /// <summary>Image is displayed as a layer in the screen device context.</summary>
        Low,
        /// <summary>Image is converted into the format produced by the GetScreenCompatibleBmp function (standard bitmap).</summary>
        High,
    }
}
