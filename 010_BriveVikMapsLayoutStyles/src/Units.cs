namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Unit a style size (line width, symbol size, font size) is given in. The three units the
    /// editors offer are <see cref="Coordinates"/>, <see cref="MetersOnEarth"/> and
    /// <see cref="Points"/>; the other names are the ones older versions of the styles used for
    /// the same units and stay as aliases.
    /// </summary>
    public enum Units
    {
        /// <summary>No unit given.</summary>
        NotDefined = -1,
        Undefined = NotDefined,

        /// <summary>Coordinates of the map (layer) itself; sizes pass through unchanged.</summary>
        Coordinates = 0,
        Graphics = Coordinates,
        Coord = Coordinates,
        RelativeScale = Coordinates,
        geo = Coordinates,
        Scale = Coordinates,

        /// <summary>Meters on the earth's surface; scale with the map.</summary>
        MetersOnEarth = 1,
        mEarth = MetersOnEarth,
        World = MetersOnEarth,
        Meter = MetersOnEarth,
        MetersOnGround = MetersOnEarth,
        m = MetersOnEarth,
        MetricGeoDistance = MetersOnEarth,
        AbsoluteMetric = MetersOnEarth,
        metric = MetersOnEarth,

        /// <summary>Typographic points in the layout (on paper); do not scale with the map.</summary>
        Points = 2,
        pt = Points,
        Point = Points,
        RealWorld = Points,
        /// <summary>Screen sizes of imported styles (SLD pixels), converted to points on import.</summary>
        ScreenPixels = Points,
        /// <summary>Sizes that keep their size on the screen as the map is zoomed.</summary>
        Pixel = Points,
        Window = Points,
        Display = Points,
        Document = Points,

        /// <summary>Hundredths of a millimeter in the layout.</summary>
        Mm100 = 3,

        /// <summary>Millimeters in the layout.</summary>
        Millimeter = 4,
        mm = Millimeter,

        /// <summary>Decimeters in the layout.</summary>
        Dezimeter = 5,

        /// <summary>Units of the map (MELRANIA map units).</summary>
        Map = 6
    }
}
