namespace BriveVik.Maps.Layout.LabelPlacement
{
    using Geometry;

    /// <summary>
    /// Specifies how words are placed along a line (default on <see cref="CPSwitchableMove"/>
    /// cursors).
    /// </summary>
    public enum AutoPlacementLocations
    {
        /// <summary>
        /// Always use horizontal placement for words.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Words are placed parallel to the associated line (<see cref="ILine2D"/>,
        /// <see cref="ILineString2D"/>).
        /// </summary>
        FollowLine,

        /// <summary>
        /// Names of the same two placements used by the SLD import and the vector tile styles:
        /// no automatic placement (horizontal, point labels) and placement calculated along the
        /// line (line labels).
        /// </summary>
        None = Horizontal,
        All = Horizontal,
        AngleToLine = FollowLine,
        Calculate = FollowLine,
        Center = FollowLine,
    }
}
