namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Named z-order blocks a layer can ask for; the values are those of <see cref="DefaultZOrderBlocks"/>.
    /// </summary>
    public enum PreferredZOrder : ushort
    {
        /// <summary>
        /// The block a layer gets when nothing more specific is known (DefaultZOrderBlocks.Default).
        /// </summary>
        SecondMostDefaultLayer = DefaultZOrderBlocks.Default
    }
}
