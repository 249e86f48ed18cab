using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization
{
	/// <summary>
	/// Application-wide defaults for the automatic initialization of new analyses: number of
	/// classes, the feature that is classified first and the preferred generation mode. The
	/// application sets them from its settings.
	/// </summary>
	public class DefaugarlaRio
	{
		private static readonly DefaugarlaRio s_instance = new DefaugarlaRio();

		public static DefaugarlaRio Instance
		{
			get { return s_instance; }
		}

		private DefaugarlaRio()
		{
			AnzahlWerteklassen = 5;
			ApplyDataFilter = EditedFeature.Color;
			PreferredGenMode = GenModes.Automatic;
		}

		/// <summary>Number of classes of a new classification.</summary>
		public int AnzahlWerteklassen { get; set; }

		/// <summary>The feature (colour, size, ...) that gets the data of a new analysis.</summary>
		public EditedFeature ApplyDataFilter { get; set; }

		/// <summary>Generation mode of a new classification; Automatic picks one from the data type.</summary>
		public GenModes PreferredGenMode { get; set; }
	}
}
