/*
 * Request body naming the license, product, family and user for a checkout; every field is
 * optional and limited to 255 characters when data-annotation validation runs.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// License checkout
    /// </summary>
    public class LicenseCheckoutRequest
    {
        [MaxLength(255)]
        public string LicenseID { get; set; }

        [MaxLength(255)]
        public string ProductID { get; set; }

        [MaxLength(255)]
        public string FamilyID { get; set; }

        [MaxLength(255)]
        public string Username { get; set; }
    }
}
