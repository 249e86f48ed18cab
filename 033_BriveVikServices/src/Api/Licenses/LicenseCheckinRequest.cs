/*
 * Carries the ticket string for a license check-in, capped at 255 characters when data-annotation
 * validation runs.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// License check-in
    /// </summary>
    public class LicenseCheckinRequest
    {
        [MaxLength(255)]
        public string Ticket { get; set; }
    }
}
