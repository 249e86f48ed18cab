/*
 * Wraps a single serial string for a license request.
 */
namespace BriveVik.Services.Api.Licenses
{
    public class LicenseRequest
    {
        public string Serial { get; set; }
    }
}
