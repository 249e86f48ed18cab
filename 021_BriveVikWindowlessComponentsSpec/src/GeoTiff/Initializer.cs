namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
    /// <summary>
    /// One-time set-up of the GeoTIFF component (type editor registration, see <see cref="ModuleInitializer"/>).
    /// </summary>
    internal static class Initializer
    {
        /// <summary>Safe to call often: the registration runs once.</summary>
        public static void Initialize()
        {
            ModuleInitializer.Run();
        }
    }
}
