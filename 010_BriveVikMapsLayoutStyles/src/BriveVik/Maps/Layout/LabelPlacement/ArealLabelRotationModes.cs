namespace BriveVik.Maps.Layout.LabelPlacement
{
    /// <summary>
    /// This setting decides how area labels are rotated.
    /// </summary>
    public enum ArealLabelRotationModes
    {
        /// <summary>
        /// Always use horizontal rotation for area labels.
        /// </summary>
        Horizontal,

        /// <summary>
        /// Area labels are rotated along the polygon's main axes.
        /// In this mode the font's ascent line is aligned to one of the
        /// main axes whichever is closer to horizontal.
        /// </summary>
        PolygonMainAxis
    }
}
