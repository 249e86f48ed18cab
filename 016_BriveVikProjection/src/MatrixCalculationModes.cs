namespace BriveVik.Projection
{
    /// <summary>
    /// Specifies how to calculate the transformation matrix
    /// </summary>
    public enum MatrixCalculationModes
    {
        /// <summary>
        /// Numeric values are fixed at 0 and 1 so that stored values keep their meaning.
        /// </summary>
        Default = 0,

        GdiPlus = 1,

        RestoreWhenNetCFAndBBG4_1 = 2,
    }
}
