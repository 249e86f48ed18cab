namespace BriveVik.Services.Licenses.Enums
{
    /// <summary>
    /// Where a loaded licence came from.
    /// </summary>
    public enum LicenseSource
    {
        /// <summary>The licence stored on this machine for a prefix.</summary>
        Stored,

        /// <summary>A licence file, local or on a network path.</summary>
        File,

        /// <summary>The licence server, for a serial.</summary>
        Server,
    }
}
