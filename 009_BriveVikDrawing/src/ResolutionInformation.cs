namespace BriveVik.Drawing
{
    /// <summary>
    /// Contains DPI information
    /// </summary>
    public class ResolutionInformation
    {
        /// <summary>
        /// Gets the DPI resolution of the calling Graphics object to the screen, dots per inch (horizontal)
        /// </summary>
        public double PhysicalDpiX { get; internal set; }

        /// <summary>
        /// Gets the DPI resolution of the calling Graphics object to the screen, dots per inch (vertical).
        /// </summary>
        public double PhysicalDpiY { get; internal set; }

        /// <summary>
        /// Gets the DPI resolution, dots per inch (horizontal)
        /// </summary>
        public int LogicalDpiX { get; internal set; }

        /// <summary>
        /// Gets the DPI resolution, dots per inch (vertical)
        /// </summary>
        public int LogicalDpiY { get; internal set; }
    }
}
