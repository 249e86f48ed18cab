namespace BriveVik.Services.Licenses.Model
{
    /// <summary>
    /// How a licence group is held: a local licence file, a licence activated and refreshed
    /// online, or a multi-user licence whose seats are checked out from the licence server.
    /// </summary>
    public enum LicXLicenseMode
    {
        Local,
        Online,
        Client,
    }
}
