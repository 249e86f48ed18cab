/*
 * Describes quota renewal as a list of entries, each with its own amount, start time and renewal
 * period.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Services.Licenses.Model
{
    public class LicenseQuotaRenewalSettings
    {
        public LicenseQuotaRenewalSettings()
        {
            Quota = new List<LicenseQuotaRenewalEntry>();
        }

        /// <summary>
        /// The list has only a getter and is created once in the constructor, so callers add
        /// entries to it rather than replace it.
        /// </summary>
        public List<LicenseQuotaRenewalEntry> Quota { get; }
       
        [Obsolete]
        public LicenseQuotaRenewalMode Mode { get; set; }
        [Obsolete]
        public LicenseQuotaRenewalAmountMode AmountMode { get; set; }
        [Obsolete]
        public int Amount { get; set; }
    }
		
    public class LicenseQuotaRenewalEntry
	{
        /// <summary>
        /// A month counts as 30 days and a year as 365 days.
        /// </summary>
        public static readonly TimeSpan RenewalNone = TimeSpan.Zero;
        public static readonly TimeSpan RenewalMontly = TimeSpan.FromDays(30);
        public static readonly TimeSpan RenewalYearly = TimeSpan.FromDays(365);

        /// <summary>
        /// A new entry starts at the current UTC time with a yearly period.
        /// </summary>
        public LicenseQuotaRenewalEntry()
        {
            Timestamp = DateTime.UtcNow;
            RenewalPeriod = RenewalYearly;
        }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Renewal period
        /// </summary>
        public TimeSpan RenewalPeriod { get; set; }

        /// <summary>
        /// When was (UTC) the last renewal setting deactivated
        /// </summary>
        public DateTime? RenewalInactivated { get; set; }

        public int Amount { get; set; }
	}
}
