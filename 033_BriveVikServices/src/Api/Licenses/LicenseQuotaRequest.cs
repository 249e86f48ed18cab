/*
 * Asks for a license's transaction quota; the license and product IDs are required and capped at
 * 255 characters, and two flags ask for the license data and a forced renewal.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// License quota
    /// </summary>
    public class LicenseQuotaRequest
    {
        [MaxLength(255)]
        [Required]
        public string LicenseID { get; set; }

        [MaxLength(255)]
        [Required]
        public string ProductID { get; set; }

        public bool IncludeLicenseData { get; set; }

        public bool ForceRenew { get; set; }
    }
}
