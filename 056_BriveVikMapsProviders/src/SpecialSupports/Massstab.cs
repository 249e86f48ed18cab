namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Zoom level values of a <see cref="MapScaleRange"/>.
    /// </summary>
    public static class Massstab
    {
        /// <summary>
        /// No zoom level applies to the range (the -1 of <see cref="MapScaleRange.Zoomlevel"/>).
        /// </summary>
        public const int Unterdefiniert = -1;
    }
}
