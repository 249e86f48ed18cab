namespace BriveVik.Common
{
	/// <summary>
	/// Enthält Properties, die aktiven/inaktiven Feature wie z.B. Drag/Drop, einfügen, ausblenden, ... steuern.
	/// </summary>
	public static class Features
	{
		private static FeatureSets m_FeatureSet = FeatureSets.Default;

		/// <summary>
		/// Ermittelt oder setzt den aktiven Feature-Satz.
		/// </summary>
		public static FeatureSets FeatureSet
		{
			get { return m_FeatureSet; }
			set { m_FeatureSet = value; }
		}
	}
}
