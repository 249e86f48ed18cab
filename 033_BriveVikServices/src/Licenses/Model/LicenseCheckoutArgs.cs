/*
 * Carries the user name supplied when a license is checked out.
 */
namespace BriveVik.Services.Licenses.Model
{
    public class LicenseCheckoutArgs
    {
        public string Username { get; set; }
    }
}
