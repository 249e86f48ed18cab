namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum InterpolationMode
    {
        Invalid = -1,
        Default = 0,
        Low = 1,
        /// <summary>
        /// Same as Low.
        /// </summary>
        HighSpeed = 1,
        High = 2,
        Bilinear = 3,
        Bicubic = 4,
        NearestNeighbor = 5,
        HighQualityBilinear = 6,
        HighQualityBicubic = 7,
    }
}
