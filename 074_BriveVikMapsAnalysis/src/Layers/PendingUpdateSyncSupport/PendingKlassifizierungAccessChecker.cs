/*
 * When enabled, asserts that an analysis's classification is up to date. Enabled starts from the
 * static DefaultEnabled, and a null analysis skips the check.
 */
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport
{
	internal class PendingKlassifizierungAccessChecker
	{
		private Analysis _a;

		public static bool DefaultEnabled;

		[DefaultValue(true)]
		public bool Enabled { get; set; } = DefaultEnabled;

		public PendingKlassifizierungAccessChecker(Analysis a)
		{
			_a = a;
		}

		public void Check()
		{
			if (_a == null || !Enabled )
				return;
			_a.AssertKlassifizierungUpToDate();
		}
	}
}
