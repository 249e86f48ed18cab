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
	public class EMFilterRow : FilterRow, BriveVik.Data.Common.Scripting.IScriptingContext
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
		/// Raised by <see cref="Invalidate"/>, when cached results of expressions are out of date.
		/// </summary>
		public event EventHandler<EventArgs> Invalidated;

		public void Invalidate()
		{
			Invalidated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Offers the document, the row's table and this context.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == null)
				return null;
			if (Document != null && serviceType.IsInstanceOfType(Document))
				return Document;
			if (DataSource != null && serviceType.IsInstanceOfType(DataSource))
				return DataSource;
			if (serviceType.IsInstanceOfType(this))
				return this;
			return null;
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

		/// <summary>
		/// The coordinates (x, y) transformed from the source into the target coordinate system (both
		/// given as in <see cref="BriveVik.Projection.SpatialReference.SemicolonSeparatedString"/>);
		/// target 0 gives the x value, 1 the y value. Text values may be written in degrees. Null for
		/// an empty or unreadable value or when the transformation fails.
		/// </summary>
		public double? Transform(object x, object y, string sourceProjection, string targetProjection, int target)
		{
			var dest = TransformPoint(x, y, sourceProjection, targetProjection);
			if (dest == null)
				return null;
			return target == 1 ? dest.Value.y : dest.Value.x;
		}

		/// <summary>
		/// The coordinates (x, y) transformed from the source coordinate system into geographic
		/// coordinates (WGS84, EPSG 4326). Null for an empty or unreadable value or when the
		/// transformation fails.
		/// </summary>
		public LatLng TransformLatLng(object x, object y, string sourceProjection)
		{
			var dest = TransformPoint(x, y, sourceProjection, null);
			if (dest == null)
				return null;
			return new LatLng() { Lon = dest.Value.x, Lat = dest.Value.y };
		}

		/// <summary>
		/// The great-circle distance in kilometres from the position (lat, lon in degrees, WGS84;
		/// text values may be written in degrees) to the reference point. Null for an empty or
		/// unreadable position.
		/// </summary>
		public double? Distance(object lat, object lon, double referenceLat, double referenceLon)
		{
			double? dLat = ToCoordinate(lat);
			double? dLon = ToCoordinate(lon);
			if (dLat == null || dLon == null)
				return null;
			return BriveVik.Projection.DistanceCalculation.CalcDistanceWGS84(dLon.Value, dLat.Value, referenceLon, referenceLat) / 1000.0;
		}

		/// <summary>
		/// A value of a score: the number, 0 for an empty or unreadable value.
		/// </summary>
		public double ScoreValue(object value)
		{
			return ToNumber(value) ?? 0.0;
		}

		/// <summary>
		/// A value of a score in percent: the current row's value of the named column in percent of
		/// the column's largest value (0 when the column has no positive value).
		/// </summary>
		public double ScorePercent(string columnName)
		{
			Column column = DataSource?.Columns[columnName];
			if (column == null || Row == null)
				return 0.0;
			double max = GetColumnMaximum(column);
			if (max <= 0)
				return 0.0;
			double value = ToNumber(column.PropertyDescriptor.GetValue(Row)) ?? 0.0;
			return value / max * 100.0;
		}

		private System.Collections.Generic.Dictionary<string, double> m_columnMaxima;

		private double GetColumnMaximum(Column column)
		{
			if (m_columnMaxima == null)
			{
				m_columnMaxima = new System.Collections.Generic.Dictionary<string, double>();
				// The maxima are found again after any change of the table.
				DataSource.ListChanged += (s, e) => m_columnMaxima.Clear();
			}
			double max;
			if (m_columnMaxima.TryGetValue(column.Name, out max))
				return max;
			max = double.MinValue;
			foreach (object row in DataSource)
			{
				double? d = ToNumber(column.PropertyDescriptor.GetValue(row));
				if (d != null && d.Value > max)
					max = d.Value;
			}
			m_columnMaxima[column.Name] = max;
			return max;
		}

		private static double? ToNumber(object value)
		{
			if (value == null || value == DBNull.Value)
				return null;
			try
			{
				return Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The value of the current row in the column a column report (given by its tag) is


		/// currently at; null without a report, a column or a row.
		/// </summary>
		private object GetColumnReportValue(object report)
		{
			var rc = report as BriveVik.WindowlessComponents.Special.Predefined.Reporting.ReportComponent;
			var controller = rc?.IterationController as BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.ColumnIterationController;
			Column column = controller?.CurrentColumn;
			if (column == null || Row == null)
				return null;
			object value = column.PropertyDescriptor.GetValue(Row);
			return value == DBNull.Value ? null : value;
		}

		/// <summary>
		/// The column report's current column as number (null if not a number).
		/// </summary>
		public double? ValColumnReport(object report)
		{
			object value = GetColumnReportValue(report);
			if (value == null)
				return null;
			try
			{
				return Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The column report's current column as truth value (null if not one).
		/// </summary>
		public bool? BoolColumnReport(object report)
		{
			object value = GetColumnReportValue(report);
			if (value == null)
				return null;
			try
			{
				return Convert.ToBoolean(value, System.Globalization.CultureInfo.CurrentCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The column report's current column as text.
		/// </summary>
		public string StrColumnReport(object report)
		{
			object value = GetColumnReportValue(report);
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		private readonly System.Collections.Generic.Dictionary<string, BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInWorker> m_liegtInWorkers =

			new System.Collections.Generic.Dictionary<string, BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInWorker>();

		/// <summary>
		/// The objects of the target layer (named) in which the current row lies, as a comma
		/// separated list; the row is placed on the object of the source layer whose key is in the key
		/// column. Null if the row has no position or lies in no object.
		/// </summary>
		public string LiegtIn(string targetLayerName, string sourceLayerName, string keyColumnName)
		{
			string cacheKey = "K\n" + targetLayerName + "\n" + sourceLayerName + "\n" + keyColumnName;
			BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInWorker worker;
			if (!m_liegtInWorkers.TryGetValue(cacheKey, out worker))
			{
				var target = GetLiegtInTarget(targetLayerName);
				var source = Document?.FindNamedObject(sourceLayerName) as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
				if (target != null && source != null && !string.IsNullOrEmpty(keyColumnName))
					worker = new BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInKeyWorker(source, target, keyColumnName);
				m_liegtInWorkers[cacheKey] = worker;
			}
			return GetLiegtInValue(worker);
		}

		/// <summary>
		/// The objects of the target layer (named) in which the position given by the latitude and
		/// longitude columns of the current row lies, as a comma separated list. Null if the row has
		/// no position or lies in no object.
		/// </summary>
		public string LiegtInLatLon(string targetLayerName, string latColumnName, string lonColumnName)
		{
			string cacheKey = "L\n" + targetLayerName + "\n" + latColumnName + "\n" + lonColumnName;
			BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInWorker worker;
			if (!m_liegtInWorkers.TryGetValue(cacheKey, out worker))
			{
				var target = GetLiegtInTarget(targetLayerName);
				if (target != null && !string.IsNullOrEmpty(latColumnName) && !string.IsNullOrEmpty(lonColumnName))
					worker = new BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInLatLonWorker(null, target, latColumnName, lonColumnName);
				m_liegtInWorkers[cacheKey] = worker;
			}
			return GetLiegtInValue(worker);
		}

		/// <summary>
		/// The expressions of the document's tables are compiled for this row type (the lambda's
		/// parameter is the context's type), so their delegates take an EMFilterRow.
		/// </summary>
		protected override T ExecuteExpressionDelegate<T>(Delegate lambdaExpressionDelegate)
		{
			return ((Func<EMFilterRow, T>)lambdaExpressionDelegate)(this);
		}

		protected override bool ExecuteFilterDelegate(Delegate lambdaExpressionDelegate)
		{
			return ((Func<EMFilterRow, bool>)lambdaExpressionDelegate)(this);
		}

		/// <summary>
		/// A tag that names no column of the row's table may name a table of the document (the
		/// [Table] argument of the Lookup functions, written with the table's caption); it is read
		/// through GetTable. Everything else is resolved as a column.
		/// </summary>
		protected override bool PatchTagInternal(BriveVik.Data.Common.Linq.Tag tag, bool throwOnError)
		{
			if (base.PatchTagInternal(tag, false))
				return true;
			ILTComponent table = FindTable(tag.Name) ?? FindTable(tag.Caption);
			if (table != null)
			{
				tag.Name = table.Name;
				tag.Caption = table.Caption;
				tag.Mode = "GetTable";
				return true;
			}
			return base.PatchTagInternal(tag, throwOnError);
		}

		/// <summary>
		/// The table of the document with this name or caption, or null.
		/// </summary>
		public ILTComponent GetTable(string nameOrCaption)
		{
			return FindTable(nameOrCaption);
		}

		private ILTComponent FindTable(string nameOrCaption)
		{
			if (Document == null || string.IsNullOrEmpty(nameOrCaption))
				return null;
			ILTComponent c = Document.FindNamedObject(nameOrCaption) ?? Document.FindObjectByCaption(nameOrCaption);
			if (c == null || c.ToDataSource() == null)
				return null;
			return c;
		}

		private readonly System.Collections.Generic.Dictionary<string, LookupExpression.LookupWorker> m_lookupWorkers =
			new System.Collections.Generic.Dictionary<string, LookupExpression.LookupWorker>();

		/// <summary>
		/// The value of the foreign table's value column in the rows whose key column matches the
		/// key, aggregated with the aggregation mode (name of an AggregationMode); the match type
		/// names a ReferenceMatchType. The table is a table of the document or its name or caption;
		/// the columns are given by tag text without brackets or by name. Errors are set on the row.
		/// Written by the Lookup function editor as Lookup([Key], [Table], "FKey", "FValue",
		/// "Sum", "ExactMatch").
		/// </summary>
		public object Lookup(object key, object table, string foreignKeyColumn, string foreignValueColumn, string aggregationMode, string matchType)
		{
			ILTComponent foreignTable = table as ILTComponent ?? FindTable(table as string);
			string cacheKey = (foreignTable?.Name ?? Convert.ToString(table)) + "\n" + foreignKeyColumn + "\n" + foreignValueColumn + "\n" + aggregationMode + "\n" + matchType;
			LookupExpression.LookupWorker worker;
			if (!m_lookupWorkers.TryGetValue(cacheKey, out worker))
			{
				worker = new LookupExpression.LookupWorker();
				worker.ErrorProvider = this;
				worker.ForeignTable = foreignTable;
				IDataSource ds = foreignTable?.ToDataSource();
				if (ds != null)
				{
					worker.ForeignKeyColumn = ds.Columns.FromTagOrName(ToTagText(foreignKeyColumn));
					worker.ForeignValueColumn = ds.Columns.FromTagOrName(ToTagText(foreignValueColumn));
				}
				BriveVik.Data.Aggregation.AggregationMode mode;
				if (Enum.TryParse(aggregationMode, true, out mode))
					worker.AggregationMode = mode;
				BriveVik.Data.Common.Columns.Reference.ReferenceMatchType mt;
				if (Enum.TryParse(matchType, true, out mt))
					worker.MatchType = mt;
				m_lookupWorkers[cacheKey] = worker;
			}
			if (!worker.Validate())
				return DBNull.Value;
			return worker.GetValueForKey(key, null);
		}

		public double? LookupDouble(object key, object table, string foreignKeyColumn, string foreignValueColumn, string aggregationMode, string matchType)
		{
			object value = Lookup(key, table, foreignKeyColumn, foreignValueColumn, aggregationMode, matchType);
			if (value == null || value == DBNull.Value)
				return null;
			return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public string LookupString(object key, object table, string foreignKeyColumn, string foreignValueColumn, string aggregationMode, string matchType)
		{
			object value = Lookup(key, table, foreignKeyColumn, foreignValueColumn, aggregationMode, matchType);
			if (value == null || value == DBNull.Value)
				return null;
			return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The editor writes the column tags without their brackets; they are put back so the tag
		/// is parsed (a plain name stays a name).
		/// </summary>
		private static string ToTagText(string column)
		{
			if (string.IsNullOrEmpty(column) || column.StartsWith("[", StringComparison.Ordinal))
				return column;
			return "[" + column + "]";
		}

		private BriveVik.Maps.Analysis.Data.CalculatedColumns.ILiegtInLayer GetLiegtInTarget(string targetLayerName)
		{
			if (Document == null || string.IsNullOrEmpty(targetLayerName))
				return null;
			var target = Document.FindNamedObject(targetLayerName);
			if (target == null)
				return null;
			return BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInLayerFactory.GetImplementation(target, true);
		}

		private string GetLiegtInValue(BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInWorker worker)
		{
			if (worker == null || Row == null || DataSource == null)
				return null;
			return worker.GetValue(DataSource, Row) as string;
		}

		private static readonly System.ComponentModel.TypeConverter s_degreeConverter = new BriveVik.Common.TypeConverter.DegreeFloatConverter();

		private static double? ToCoordinate(object value)
		{
			if (value == null || value == DBNull.Value)
				return null;
			if (value is string text)
			{
				if (string.IsNullOrWhiteSpace(text))
					return null;
				if (text.Contains("\u00b0"))
					value = s_degreeConverter.ConvertFromString(text);
				else
				{
					double d;
					if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out d)
						|| double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
						return d;
					return null;
				}
			}
			try
			{
				return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private (double x, double y)? TransformPoint(object x, object y, string sourceProjection, string targetProjection)
		{
			double? dx = ToCoordinate(x);
			double? dy = ToCoordinate(y);
			if (dx == null || dy == null)
				return null;
			var src = BriveVik.Projection.SpatialReference.FromStringAutodetectFormat(sourceProjection);
			var dst = string.IsNullOrEmpty(targetProjection)
				? BriveVik.Projection.SpatialReference.FromEpsg(4326)
				: BriveVik.Projection.SpatialReference.FromStringAutodetectFormat(targetProjection);
			if (src == null || dst == null || !src.IsValid || !dst.IsValid)
				return null;
			using (var projection = new BriveVik.Projection.Projection(src, dst))
			{
				var result = projection.Transform(dx.Value, dy.Value, double.NaN, false);
				if (double.IsNaN(result.x) || double.IsNaN(result.y))
					return null;
				return result;
			}
		}

		private string GetAddressPart(string column)
		{
			if (string.IsNullOrEmpty(column) || DataSource == null)
				return null;
			Column col = DataSource.Columns.FromTagOrName(column);
			if (col == null)
				return null;
			string text = GetString(col);
			return string.IsNullOrWhiteSpace(text) ? null : text;
		}
	}
}
