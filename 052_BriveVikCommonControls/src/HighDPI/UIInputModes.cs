namespace BriveVik.Common.Controls.HighDPI
{
    /// <summary>
    /// A way to manually control the high-dpi scaling. The automatic functionality for it in windows application 
    /// might crash in some environments without a proper graphics stack ("exception in kernel.MapViewOfSection")
    /// </summary>
    public enum UIInputModes
    {
        /// <summary>
        /// Mouse and Finger force a mode instead of detecting it.
        /// </summary>
        Mouse,
        Finger,

        /// <summary>
        /// Depending on the first input, it will be switched to <see cref="Mouse"/> or <see cref="Finger"/> mode.
        /// </summary>
        Automatic,

        Physical = Mouse,
        Touch = Finger,
        Metro = Finger,
        Desktop = Mouse,
        Untouched = Mouse
    }
}
