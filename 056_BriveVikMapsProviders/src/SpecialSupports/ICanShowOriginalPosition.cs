namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// An element that was moved away from its original position and can show where that
    /// position was (as an arrow from the original to the current position).
    /// </summary>
    public interface ICanShowOriginalPosition
    {
        /// <summary>
        /// Whether the original position is shown.
        /// </summary>
        bool ShowOriginalPosition { get; set; }
    }
}
