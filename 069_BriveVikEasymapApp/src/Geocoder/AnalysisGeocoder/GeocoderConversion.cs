using System;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Easymap.App.Geocoder.AnalysisGeocoder
{
	/// <summary>
	/// Turns the geocoder chosen while editing into the geocoder that is kept with an analysis:
	/// an address geocoder becomes a geocoding column in the table (a geocode expression column
	/// holding each row's position) and a lat/lon geocoder that reads that column. Other geocoders
	/// are kept as they are.
	/// </summary>
	public static class GeocoderConversion
	{
		/// <summary>
		/// Whether calculated columns can be added to the table.
		/// </summary>
		public static bool CanAddColumns(object table)
		{
			return table?.ToDataSource() is DataSourceBase;
		}

		/// <summary>
		/// The geocoder to keep for the edited geocoder gc on the table: with
		/// GeocoderConversionModes.MatchSettings, or for any geocoder but an address geocoder, gc
		/// itself; else the address geocoder converted into a lat/lon geocoder on a new geocoding
		/// column (gc itself when the table takes no columns).
		/// </summary>
		public static IGeocoderComponent EditGeocoderToPersistantGeocoder(EMDocument doc, ILTComponent table, IGeocoderComponent gc, GeocoderConversionModes mode)
		{
			var adressGeocoder = gc as AdressGeocoder;
			if (adressGeocoder == null || mode == GeocoderConversionModes.MatchSettings)
				return gc;
			return ConvertToLatLonGeocoder(doc, table, adressGeocoder, mode) ?? gc;
		}

		/// <summary>
		/// Adds a geocoding column with the address geocoder's settings to the table and returns a
		/// lat/lon geocoder on it; null when the table takes no columns or the geocoder has no
		/// settings.
		/// </summary>
		public static IGeocoderComponent ConvertToLatLonGeocoder(EMDocument doc, object table, AdressGeocoder adressGeocoder, GeocoderConversionModes mode)
		{
			DataSourceBase ds = table?.ToDataSource() as DataSourceBase;
			if (ds == null || adressGeocoder?.GeocodeSettings == null)
				return null;

			var factory = new GeocodeExpressionColumnFactory();
			factory.Document = doc;
			factory.ShowEditor = false;
			factory.GeocodeSettings = adressGeocoder.GeocodeSettings;
			factory.ColumnName = GetFreeColumnName(ds, "Geokodierung");
			if (!factory.CreateAndInsert(ds))
				return null;

			var column = ds.Columns[factory.ColumnName] as ExpressionColumn;
			var function = column?.ExpressionFunction as CalculatedData.GeocodeExpression.GeocodeExpression;
			if (function == null)
				return null;
			column.Caption = factory.Caption;
			column.Expression = CalculatedData.GeocodeExpression.GeocodeExpression.GetExpression(function.GetSettings(null));

			// Both fields name the one column: the lat/lon geocoder takes latitude and longitude
			// from its LatLng values.
			var latLonGeocoder = new LatLonGeocoder();
			latLonGeocoder.m_FieldLat = column.Name;
			latLonGeocoder.m_FieldLon = column.Name;
			return latLonGeocoder;
		}

		private static string GetFreeColumnName(IDataSource ds, string baseName)
		{
			string name = baseName;
			for (int n = 1; ds.Columns.Any(c => c.Name == name); n++)
				name = baseName + n;
			return name;
		}
	}
}
