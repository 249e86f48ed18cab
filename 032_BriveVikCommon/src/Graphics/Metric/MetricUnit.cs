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

        // Further names the callers use for the values above.
        cm = Cm,
        CentiMetres = Cm,
        Centimeters = Cm,
        Cm_ = Cm,
        mm = Mm,
        MM = Mm,
        MapMillimeter = Mm,
        Point = Pt,
        PointUnits = Pt,
        DTP_Points = Pt,
        TypographicPoint1cm3528 = Pt,
        /// <summary>
        /// Measurement units of the layout (font and symbol sizes): points.
        /// </summary>
        Means = Pt,
        Measurement = Pt,
        DisplayUnit = Pt,
        meter = M,
        METER = M,
        /// <summary>
        /// Metres on the earth (map units).
        /// </summary>
        mEarth = M,
        EarthBound = M,
        Kilometer = Km,
        Inches = Inch,
        Zoll = Inch,
        TransportInch4583cm = Inch,
        Mile = UsMile,
        Miles = UsMile,
        MILE = UsMile,
        Yards = Yard,
        px = CssPixel,
        Pixels = CssPixel,
        /// <summary>
        /// Keeps the value as it is (the slide's own units scale one to one).
        /// </summary>
        Percentage = Cm,
    };
}
