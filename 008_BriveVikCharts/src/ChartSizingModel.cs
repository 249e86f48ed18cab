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

        // Names the legends use for the same models (after the names above, which are written
        // to files): constant size, size proportional to the value, to its square root, to its
        // cube root.
        Constant = Unproportional,
        Proportional = WidthProportional,
        SquareRoot = AreaProportional,
        CubeRoot = VolumeProportional,
    }
}
