/*
 * Carries the checkout ticket to update, limited to 255 characters when validation runs.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// License update checkout
    /// </summary>
    public class LicenseUpdateCheckoutRequest
    {
        [MaxLength(255)]
        public string Ticket { get; set; }
    }
}
