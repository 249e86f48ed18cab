namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Ways to store a spatial reference as text.
    /// </summary>
    public enum SpatialReferenceEncodings
    {
        ProjWkt,
        SemicolonSeparated,
        LegacyConnectionStrings,

        // Other names the callers use for the values above: the "+proj=..." parameter string
        // (what SpatialReference calls its WKT string), as the MELRANIA files hold it.
        Proj4 = ProjWkt,
        Proj4Str = ProjWkt,
        Proj4_Legacy = ProjWkt,
        ProjectionSettingsFor_FormProjectionSettings = ProjWkt,
        // The program's own older form, the semicolon-separated string.
        LTStyle = SemicolonSeparated,
        // The semicolon-separated form as the settings (output coordinate system) and the
        // documents since 1.23 store it.
        Coordinates = SemicolonSeparated,
        MapApi = SemicolonSeparated
    }
}
