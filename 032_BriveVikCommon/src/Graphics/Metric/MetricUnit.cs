namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// Unit-Enumeration
    /// </summary>
    public enum MetricUnit
    {
        /// <summary>
        /// Invalid MetricUnit
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// Same as Invalid: no unit set.
        /// </summary>
        Empty = Invalid,
        /// <summary>
        /// cm
        /// </summary>
        Cm,
        /// <summary>
        /// mm
        /// </summary>
        Mm,
        /// <summary>
        /// point
        /// </summary>
        Pt,
        /// <summary>
        /// meter
        /// </summary>
        M,
        /// <summary>
        /// inch
        /// </summary>
        Inch,
        /// <summary>
        /// kilometer
        /// </summary>
        Km,
        /// <summary>
        /// written doc
        /// </summary>
        Doc,
        /// <summary>
        /// twip
        /// </summary>
        Twip,
        /// <summary>
        /// Miles
        /// </summary>
        UsMile,
        /// <summary>
        /// Yard
        /// </summary>
        Yard,
        /// <summary>
        /// Foot
        /// </summary>
        Foot,
        /// <summary>
        /// css-Pixel
        /// </summary>
        CssPixel,
        Centimeter = Cm,
        Millimeter = Mm,
        Meter = M,
        Pixel = CssPixel,
        Dot = CssPixel,
    };
}
