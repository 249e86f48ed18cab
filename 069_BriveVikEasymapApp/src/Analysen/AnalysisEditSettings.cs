using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen
{
	/// <summary>
	/// What the user chose in the data-basis page of the analysis wizard, before the analysis is
	/// set up from it (AnalyseFactory.InitializeAnalysis): the table, how its data is inspected
	/// and, optionally, preselected data columns.
	/// </summary>
	public class AnalysisEditSettings
	{
		public ILTComponent DataSource { get; set; }

		public DataInspectionOps DataInspectionOptions { get; set; }

		/// <summary>
		/// Data columns the analysis starts with; null or empty for the analysis defaults.
		/// </summary>
		public IEnumerable<Column> PreselectedDataColumns { get; set; }
	}

	/// <summary>
	/// Settings of a map-based analysis: the coupling of the table to a layer (a second one, of the
	/// target column, for relational analyses).
	/// </summary>
	public class MapBasedAnalysisEditSettings : AnalysisEditSettings
	{
		public IGeocoderKopplungDefinition AnalyseGeocoderDefinition { get; set; }

		public IGeocoderKopplungDefinition AnalyseGeocoderDefinition2 { get; set; }
	}

	/// <summary>
	/// Settings of a record-based analysis: the map it is drawn on and the geocoding of the
	/// records (a second one for relational analyses).
	/// </summary>
	public class RecordBasedAnalysisEditSettings : AnalysisEditSettings
	{
		public GeographicArea Map { get; set; }

		public AnalysisGeocoderSettings GeocoderSettings { get; } = new AnalysisGeocoderSettings();

		public AnalysisGeocoderSettings GeocoderSettings2 { get; } = new AnalysisGeocoderSettings();
	}

	/// <summary>
	/// The geocoding chosen for a record-based analysis, as coupling definition.
	/// </summary>
	public class AnalysisGeocoderSettings
	{
		public IGeocoderKopplungDefinition AnalyseGeocoderDefinition { get; set; }

		/// <summary>
		/// A new geocoder for the coupling definition (null without one).
		/// </summary>
		public IGeocoderComponent GetGeocoder()
		{
			return KopplungHelper.GetGeocoder(AnalyseGeocoderDefinition);
		}
	}
}
