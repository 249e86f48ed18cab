/*
 * Pairs a license with one of its items, and holds the quota renewal and feature settings for a
 * license; feature settings map each feature name to a dictionary of its properties.
 */
using BriveVik.Services.Licenses.Internal;
using System;
using System.Collections.Generic;

namespace BriveVik.Services.Licenses.Model
{
	public class LicenseProductItem
	{
		public License License { get; set; }

		public LicenseItem Product { get; set; }
	}

	public class LicenseData
	{
		public LicenseQuotaRenewalSettings QuotaRenewal { get; set; }

		public LicenseFeatureSettings Features { get; set; }
	}

	/// <summary>
	/// Property names match regardless of case, so "Max" and "max" address the same entry.
	/// </summary>
	public class LicenseFeatureSettingsProperties : Dictionary<string, string>
	{
        public LicenseFeatureSettingsProperties()
            : base(StringComparer.InvariantCultureIgnoreCase) {
		}
	}

	public class LicenseFeatureSettings : Dictionary<string, LicenseFeatureSettingsProperties>
	{
        public LicenseFeatureSettings()
            : base(StringComparer.InvariantCultureIgnoreCase) {
		}
	}
}
