/*
 * Holds a settable global switch for data reports; it starts enabled only when the feature set is
 * at least Business.
 */
using BriveVik.Common;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public static class ReportConfiguration
	{
		static ReportConfiguration()
		{
			DataReportsEnabled = Features.FeatureSet >= FeatureSets.Business;
		}

		public static bool DataReportsEnabled
		{
			get;
			set;
		}
	}
}
