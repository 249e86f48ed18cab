namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Ways to store a spatial reference as text.
    /// </summary>
    public enum SpatialReferenceEncodings
    {
        ProjWkt,
        SemicolonSeparated,
        LegacyConnectionStrings
    }
}
