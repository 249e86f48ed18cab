using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Spatial;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Linq;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Scripting context of one row of an Easymap table: a FilterRow that also knows the document,
	/// so expressions can reach the document's tables and layers.
	/// </summary>
	public class EMFilterRow : FilterRow
	{
		public EMFilterRow(EMDocument document, IDataSource dataSource)
			: base(dataSource)
		{
			Document = document;
		}

		/// <summary>
		/// The document the row's table belongs to; may be null for tables outside a document.
		/// </summary>
		public EMDocument Document { get; private set; }

		/// <summary>
		/// The tag by which expressions name a component of the document (a table or a layer):
		/// its name and, as the text shown to the user, its caption.
		/// </summary>
		public static Tag GetTagForLTComponent(EMDocument document, ILTComponent component)
		{
			if (component == null)
				return null;
			return new Tag(component.Name, component.Caption, null);
		}

		/// <summary>
		/// The calculated column whose value is being computed (set by the column while it
		/// evaluates); geocoding results arriving later refresh this column.
		/// </summary>
		public Column CurrentColumn { get; set; }

		/// <summary>
		/// Position (latitude/longitude) of the address in the current row, looked up through the
		/// document's geocoding service and its caches. The address parts are read from the named
		/// columns (name or tag; empty for an unused part). Null while the address is still being
		/// looked up, when nothing was found, or when a used part misses its minimum quality.
		/// </summary>
		public LatLng Geocode(string streetColumn, string houseNumberColumn, string postalCodeColumn, string cityColumn,
			string districtColumn, string countryColumn, string defaultCountry, string provider,
			int minimumStreetQuality, int minimumHouseNumberQuality, int minimumPostalCodeQuality, int minimumCityQuality)
		{
			var manager = Document?.GeocodeManager;
			if (manager == null || Row == null)
				return null;
			var result = manager.Geocode(CurrentColumn,
				GetAddressPart(streetColumn), GetAddressPart(houseNumberColumn), GetAddressPart(postalCodeColumn),
				GetAddressPart(cityColumn), GetAddressPart(districtColumn), GetAddressPart(countryColumn),
				defaultCountry, provider);
			if (result == null || result.IsEmpty)
				return null;
			var settings = new BriveVik.Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings
			{
				StreetCol = streetColumn,
				HNrCol = houseNumberColumn,
				PlzCol = postalCodeColumn,
				OrtCol = cityColumn,
				MinimumStreetQuality = minimumStreetQuality,
				MinimumHNrQuality = minimumHouseNumberQuality,
				MinimumPlzQuality = minimumPostalCodeQuality,
				MinimumOrtQuality = minimumCityQuality,
			};
			if (!BriveVik.Easymap.App.Geocoder.AnalysisGeocoder.AdressGeocoder.MeetsMinimumQuality(settings, result))
				return null;
			return result;
		}

		private string GetAddressPart(string column)
		{
			if (string.IsNullOrEmpty(column) || DataSource == null)
				return null;
			Column col = DataSource.Columns.FromTagOrName(column);
			if (col == null)
				return null;
			string text = TextFormat(col);
			return string.IsNullOrWhiteSpace(text) ? null : text;
		}
	}
}
