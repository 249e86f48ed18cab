namespace BriveVik.Common.Registry
{
    /// <summary>
    /// Names of the registry sections that settings are read from.
    /// </summary>
    public static class RegistrySection
    {
        /// <summary>
        /// The section of the user's own settings ("Settings", as Registry.Default reads them).
        /// </summary>
        public const string Settings_U = "Settings";
    }
}
