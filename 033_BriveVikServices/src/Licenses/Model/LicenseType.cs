namespace BriveVik.Services.Licenses.Model
{
    /// <summary>
    /// Kind of a licence item; a licence item without a type is a regular one.
    /// </summary>
    public enum LicenseType
    {
        Regular,
        Trial,
    }
}
