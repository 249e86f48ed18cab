namespace BriveVik.Charts
{
    public enum ChartSizingModel
    {
        /// <summary>
        /// Unproportional is -1, so it stays apart from the proportional values 0 to 2.
        /// </summary>
        Unproportional = -1,
        WidthProportional = 0,
        AreaProportional = 1,
        VolumeProportional = 2,
    }
}
