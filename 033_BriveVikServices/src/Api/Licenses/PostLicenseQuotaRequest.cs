/*
 * Reports how many transactions were consumed against a license and product, optionally naming the
 * application; both IDs are required and the strings are capped at 255 characters.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// License quota
    /// </summary>
    public class PostLicenseQuotaRequest
    {
        [MaxLength(255)]
        [Required]
        public string LicenseID { get; set; }

        [MaxLength(255)]
        [Required]
        public string ProductID { get; set; }

        [Required]
        public int TransactionsConsumed { get; set; }

        [MaxLength(255)]
        public string ApplicationName { get; set; }
    }
}
