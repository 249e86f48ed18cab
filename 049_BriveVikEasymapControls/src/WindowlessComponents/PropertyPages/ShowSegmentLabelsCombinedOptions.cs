namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Segment label choices: hidden, all ticks, or first and last tick. Hide is 0.
    /// </summary>
    public enum ShowSegmentLabelsCombinedOptions : int
    {
        Hide,

        ShowAllTicks,

        ShowFirstAndLastTick
    }
}
