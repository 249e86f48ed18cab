namespace BriveVik.Charts
{
    /// <summary>
    /// Art wie die Werte in jeweils einem Balken dargestellt werden sollen.
    /// </summary>
    [System.FlagsAttribute]
    public enum ChartLabellingMode
    {
        /// <summary>
        /// Flags combine, e.g. Value | Percent = 3. Zero means no label at all.
        /// </summary>
        NoLabels = 0,
        Value = 0x1,
        Percent = 0x2,
        Description = 0x4
    }
}
