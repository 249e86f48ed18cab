/*
 * Quota snapshot for one license and product: transaction counters plus company and product names,
 * an expiry, optional license data and the last renewal, where either date may be null.
 */
namespace BriveVik.Services.Api.Licenses
{
    using System;

    public class LicenseQuotaResponse
    {
        /// <summary>
        /// The counters are public volatile fields rather than properties, so each thread reads the
        /// latest written value, though an increment is still not atomic.
        /// </summary>
        public volatile int TransactionsTotal;
        public volatile int TransactionsRemaining;
        public volatile int TransactionsUsed;

        public string LicenseID { get; set; }

        public string ProductID { get; set; }

        public string CompanyName { get; set; }

        public string ProductName { get; set; }

        public DateTime? ValidUntil { get; set; }

        public string LicenseData { get; set; }

        public DateTime? LastRenewal { get; set; }
    }
}
