namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Converts style sizes (line widths, symbol and font sizes given in a <see cref="Units"/>) into
    /// the coordinates of the output the layer is drawn into, and back. Implemented by
    /// <see cref="StyleSizeConversion.DefaultStylingContext"/> and its relatives.
    /// </summary>
    public interface IStylingContext
    {
        /// <summary>
        /// Size f given in units converted to output coordinates.
        /// </summary>
        float ToOutputSize(float f, Units units);

        /// <summary>
        /// Inverse of <see cref="ToOutputSize"/>.
        /// </summary>
        float FromOutputSize(float f, Units units);

        /// <summary>
        /// Whether this context can convert sizes given in unit.
        /// </summary>
        bool SupportsUnit(Units unit);

        /// <summary>
        /// Scale denominator of the map being drawn.
        /// </summary>
        double GetMapScale();
    }
}
