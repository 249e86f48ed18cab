/*
 * Result of a checkout: a success flag, a ticket or error text, and seat counts with the users
 * holding seats.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System.Net;
    using System.Xml.Serialization;

    /// <summary>
    /// License checkout response
    /// </summary>
    public class LicenseCheckoutResponse
    {
        public bool Success { get; set; }

        public string Ticket { get; set; }

        public string ErrorMessage { get; set; }

        public int NumLicensesAvailable { get; set; }

        public int NumLicensesUsed { get; set; }

        /// <summary>
        /// Starts as an empty array, so readers can enumerate it even if nothing assigns it.
        /// </summary>
        public string[] Usernames { get; set; } = new string[0];

        /// <summary>
        /// XmlSerializer skips this property, so the status code never appears in XML output or
        /// input.
        /// </summary>
        [XmlIgnore]
        public HttpStatusCode StatusCode { get; set; }
    }
}
