/*
 * Implements an OData provider for a licensed remote data API whose results can be saved to disk
 * and reopened. Setting category, table, filter, columns or row limit refreshes the provider and
 * raises the settings change. GetUrl turns these settings and the license key into the query URL
 * used by the base OData code. When a data source finishes, Finished writes the data into a
 * timestamped .tbl file, and ListSavedQueries scans those files. Once SavedQuery names a file, the
 * reader, preview and schema members serve its cached table instead of the remote service.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Registry;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Gartavel.DataApi;
using BriveVik.Data.Providers.Gartavel.Properties;
using BriveVik.Data.Providers.OData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BriveVik.Data.Providers.OData.OData;

namespace BriveVik.Data.Providers.Gartavel
{
	[Editor(typeof(DataApiProviderEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class DataApiProvider : ODataProvider2, IDataProviderFinished
	{
		internal const string ProductProCredits = "{84EE8693-8117-4212-AB43-70E386FABD98}";
		private static string UrlTemplate => Properties.Settings.Default.DataApiUrlTemplate;

		private string _Category;
		protected string _Filter = null;
		protected string[] _SelectedColumns = null;
		protected int _MaxRows = 0;

		/// <summary>
		/// False unless the license service exists and reports a valid license for the product id;
		/// a null anywhere along the chain yields false.
		/// </summary>
		public override bool CanUseProvider { get => ServiceProvider.GetService<BriveVik.Services.Licenses.License>()?.GetLicense(ProductProCredits, false)?.IsValid ?? false; }

		public override bool CanSerialize => false;
		public override string Title => Resources.DataApiTitle;
		public override string Description => Resources.DataApiDescription;

		/// <summary>
		/// Changing the category or the table clears the filter and resets the selected columns to
		/// an empty array. The Filter, SelectedColumns and MaxRows setters leave the other settings
		/// as they are.
		/// </summary>
		public string Category
		{
			get => _Category;
			set
			{
				_Category = value;
				_Filter = null;
				_SelectedColumns = new string[0];
				Refresh();
				RaiseSettingsChanced();
			}
		}
		public override string TableName
		{
			get => _TableName;
			set
			{
				_TableName = value;
				_Filter = null;
				_SelectedColumns = new string[0];
				Refresh();
				RaiseSettingsChanced();
			}
		}
		public string Filter
		{
			get => _Filter;
			set
			{
				_Filter = value;
				Refresh();
				RaiseSettingsChanced();
			}
		}
		public string[] SelectedColumns
		{
			get => _SelectedColumns;
			set
			{
				_SelectedColumns = value;
				Refresh();
				RaiseSettingsChanced();
			}
		}
		public int MaxRows
		{
			get => _MaxRows;
			set
			{
				_MaxRows = value;
				Refresh();
				RaiseSettingsChanced();
			}
		}

		/// <summary>
		/// Builds the two wizard pages on first access, table selection before query selection, and
		/// reuses that list afterwards.
		/// </summary>
		public override List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
		{
			get
			{
				if (_PropertyPages == null)
				{
					_PropertyPages = new List<BriveVik.Common.Controls.Wizard.WizardPage>();
					_PropertyPages.Add(new BriveVik.Data.Providers.Gartavel.DataApi.UI.PageSelectTable() { Provider = this });
					_PropertyPages.Add(new BriveVik.Data.Providers.Gartavel.DataApi.UI.PageSelectQuery() { Provider = this });
				}
				return _PropertyPages;
			}
		}

		protected override string GetUrl()
		{
			return GetUrl(false);
		}
		protected override string GetPreviewUrl()
		{
			return GetUrl(true);
		}
		/// <summary>
		/// The license key fills the template's {0} slot and the base Url is appended. A preview
		/// asks for 3 rows plus a count and ignores MaxRows. Otherwise MaxRows 100 adds $top=100,
		/// and MaxRows 0 adds no limit. Filter and columns apply in both cases, so columns A and B
		/// become $select=A,B.
		/// </summary>
		private string GetUrl(bool preview)
		{
			var key = GetLicenseKey(false);
			var url = new UriBuilder(String.Format(UrlTemplate, key) + Url);
			if (preview)
			{
				url.AddQuery("$top", "3");
				url.AddQuery("$count", "true");
			}
			else
				if (this.MaxRows > 0)
				url.AddQuery("$top", this.MaxRows.ToString());
			if (!String.IsNullOrEmpty(_Filter))
			{
				url.AddQuery("$filter", _Filter);
			}
			if (_SelectedColumns != null && _SelectedColumns.Length != 0)
			{
				url.AddQuery("$select", _SelectedColumns.Aggregate((a, b) => a + "," + b));
			}
			return url.ToString();
		}

		/// <summary>
		/// Holds the path of a saved .tbl file. Setting it drops the cached table, so the next read
		/// loads the new file.
		/// </summary>
		public string SavedQuery
		{
			get => _SavedQuery;
			set
			{
				_SavedQuery = value;
				_SavedQueryData = null;
				Refresh();
				RaiseSettingsChanced();
			}
		}

		/// <summary>
		/// With a saved query set, preview and full reads both come from the same cached file
		/// table, and no remote call is made.
		/// </summary>
		public override IDataReader CreatePreviewReader()
		{
			if (!String.IsNullOrEmpty(SavedQuery))
			{
				var table = LoadSavedQuery();
				return table.CreateDataReader();
			}
			return base.CreatePreviewReader();
		}
		public override IDataReader CreateReader()
		{
			if (!String.IsNullOrEmpty(SavedQuery))
			{
				var table = LoadSavedQuery();
				return table.CreateDataReader();
			}
			return base.CreateReader();
		}

		/// <summary>
		/// With a saved query, retrieval only fills the cache from the file.
		/// </summary>
		public override void TryRetrieveData(bool preview)
		{
			if (!String.IsNullOrEmpty(SavedQuery))
			{
				var table = LoadSavedQuery();
				return;
			}
			base.TryRetrieveData(preview);
		}
		public override System.Data.DataTable Schema
		{
			get
			{
				// Clone copies the columns without any rows, so the caller gets the schema only
				// and the cached data stays unchanged.
				if (!String.IsNullOrEmpty(SavedQuery))
				{
					var table = LoadSavedQuery();
					return table.Clone();
				}
				return base.Schema;
			}
		}

		/// <summary>
		/// A preview request gets an empty key without asking the license service. Otherwise a
		/// missing license or license ID throws InvalidOperationException.
		/// </summary>
		private string GetLicenseKey(bool preview)
		{
			if (preview)
				return "";
			var license = ServiceProvider.GetService<BriveVik.Services.Licenses.License>();
			var licenseKey = license?.LicenseInfo?.ID;
			if (licenseKey == null)
				throw new InvalidOperationException("20221111: Invalid License");
			return licenseKey;
		}

		/// <summary>
		/// Reads the catalog at the template URL itself, with no table path. Each row the reader
		/// returns is copied field by field, by column name, into five string columns.
		/// </summary>
		public async Task<DataTable> GetTables()
		{
			var key = GetLicenseKey(false);
			string url = String.Format(UrlTemplate, key);
			var reader = new ODataReader(Credentials, url);
			reader.IsPreview = true;
			var schema = new DataTable("tables");
			schema.Columns.Add("category");
			schema.Columns.Add("name");
			schema.Columns.Add("kind");
			schema.Columns.Add("url");
			schema.Columns.Add("description");
			while (await reader.ReadAsync())
			{
				var row = schema.NewRow();

				foreach (DataColumn c in schema.Columns.Cast<DataColumn>())
				{
					var value = reader[c.ColumnName];
					row[c.ColumnName] = value;
				}

				schema.Rows.Add(row);
			}
			return schema;
		}

		public int? CreditsPerRow => _reader?.CreditsPerRow;

		/// <summary>
		/// Hides the base RowCount and caps the reader's count at MaxRows: 500 with MaxRows 100
		/// gives 100, MaxRows 0 keeps 500, and no reader gives null. Callers holding the base type
		/// get the base property instead.
		/// </summary>
		new public int? RowCount
		{
			get
			{
				if ((_reader?.RowCount.HasValue ?? false) && _MaxRows > 0)
				{
					if (_reader.RowCount.Value > _MaxRows)
						return _MaxRows;
				}
				return _reader?.RowCount;
			}
		}

		/// <summary>
		/// If the data came from a saved query, only the cache is released, so that file is not
		/// saved again. Otherwise the result goes to a new file named after the local time in
		/// sortable form. Its colons become underscores because Windows file names cannot contain
		/// them.
		/// </summary>
		public void Finished(ProviderBasedDataSource dataSource)
		{
			if (!String.IsNullOrEmpty(_SavedQuery))
			{
				this._SavedQueryData = null;
				return;
			}

			string dir = Path.Combine(Registry.VersionIndepententAppDataPath, @"dataapi\queries");
			Directory.CreateDirectory(dir);
			var timestamp = DateTime.Now;
			string timestampString = String.Format("{0:s}", timestamp);
			timestampString = timestampString.Replace(':', '_');
			string filename = timestampString + ".tbl";
			using (var stream = new StreamWriter(Path.Combine(dir, filename), false, Encoding.UTF8))
			using (var writer = new LTXmlTextWriter(stream))
			{
				writer.WriteStartDocument();
				// The root element carries the settings as attributes and holds the data as its
				// only child, the layout that the loaders below expect. The filter attribute is
				// left out when empty, while maxRows is always written.
				writer.WriteStartElement("table");
				writer.WriteAttributeString("category", this.Category);
				writer.WriteAttributeString("name", this.TableName);
				writer.WriteAttributeString("timestamp", XmlConvert.ToString(timestamp, XmlDateTimeSerializationMode.RoundtripKind));
				writer.WriteAttributeString("maxRows", XmlConvert.ToString(this.MaxRows));
				if (!String.IsNullOrEmpty(this.Filter))
				{
					writer.WriteAttributeString("filter", this.Filter);
				}
				writer.WriteStartElement("data");
				dataSource.WriteXml(writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

		}


		/// <summary>
		/// An error in one file is reported and that file is skipped, so the rest still appear. An
		/// error on the folder itself is reported, and whatever was collected up to then is
		/// returned, possibly an empty list.
		/// </summary>
		public List<SavedQuery> ListSavedQueries()
		{
			var result = new List<SavedQuery>();
			try
			{
				string dir = Path.Combine(Registry.VersionIndepententAppDataPath, @"dataapi\queries");
				Directory.CreateDirectory(dir);
				foreach (var f in Directory.GetFiles(dir, "*.tbl"))
				{
					try
					{
						using (var stream = new StreamReader(f, Encoding.UTF8))
						using (var reader = new EvtaRix(stream))
						{
							reader.DtdProcessing = DtdProcessing.Prohibit;
							reader.WhitespaceHandling = WhitespaceHandling.None;
							// The first read lands on the node written by WriteStartDocument and
							// the second on the root element. Ignoring whitespace keeps that count
							// fixed. A file whose second node is not a table element is skipped. A
							// missing timestamp or maxRows keeps its default.
							if (reader.Read() && reader.Read() && reader.IsStartElement("table"))
							{
								var sq = new SavedQuery();
								sq.Filename = f;
								sq.Category = reader.GetAttribute("category");
								sq.TableName = reader.GetAttribute("name");
								var tsString = reader.GetAttribute("timestamp");
								if (tsString != null)
								{
									sq.Timestamp = XmlConvert.ToDateTime(tsString, XmlDateTimeSerializationMode.RoundtripKind);
								}
								var maxRowsString = reader.GetAttribute("maxRows");
								if (maxRowsString != null)
								{
									sq.MaxRows = XmlConvert.ToInt32(maxRowsString);
								}
								sq.Filter = reader.GetAttribute("filter");
								result.Add(sq);
							}
						}
					}
					catch (Exception ex)
					{
						ex.TraceAndReportError(true, true);
					}
				}
			}
			catch (Exception ex)
			{
				ex.TraceAndReportError(true, true);
			}
			return result;
		}

		private string _SavedQuery = null;
		private System.Data.DataTable _SavedQueryData = null;

		/// <summary>
		/// Returns the cached table if there is one. Otherwise it expects data as the first child
		/// of table, lets a data source parse it and caches the result. Any other layout ends in
		/// NotSupportedException.
		/// </summary>
		private System.Data.DataTable LoadSavedQuery()
		{
			if (_SavedQueryData != null)
				return _SavedQueryData;

			using (var stream = new StreamReader(SavedQuery, Encoding.UTF8))
			using (var reader = new EvtaRix(stream))
			{
				reader.DtdProcessing = DtdProcessing.Prohibit;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				if (reader.Read() && reader.Read() && reader.IsStartElement("table"))
				{
					if (reader.Read() && reader.IsStartElement("data"))
					{
						var prov = new ProviderBasedDataSource();
						prov.ReadXml(reader);
						_SavedQueryData = (DataTable)prov.InnerDataSource;
						return _SavedQueryData;
					}
				}
			}

			throw new NotSupportedException("20220812: Error reading query");
		}

		/// <summary>
		/// Sets the fields directly rather than through the setters, so reading a category does not
		/// wipe the filter and columns, and no refresh fires. Current values serve as defaults for
		/// missing attributes. Columns are gathered while the base elements are read, then become
		/// an array, which is empty when none were stored.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			_Category = helper.GetAttribute("Category", _Category);
			_Filter = helper.GetAttribute("Filter", _Filter);
			_MaxRows = helper.GetAttribute("MaxRows", _MaxRows);
			_SavedQuery = helper.GetAttribute("SavedQuery", _SavedQuery);
			var lst = new SerializableStringList();
			helper.AddCustomHandler("SelectedColumns", lst);
			helper.ReadElements(base.ReadXml);
			_SelectedColumns = lst.ToArray();
		}

		/// <summary>
		/// Attributes are written before the base content because they cannot follow child
		/// elements. The column list is written only when it is non-empty.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Category", _Category);
			helper.WriteAttributeString("Filter", _Filter);
			helper.WriteAttributeString("MaxRows", _MaxRows);
			helper.WriteAttributeString("SavedQuery", _SavedQuery);
			helper.WriteBaseClass(base.WriteXml);
			if (_SelectedColumns != null && _SelectedColumns.Length != 0)
			{
				var lst = new SerializableStringList();
				lst.AddRange(_SelectedColumns);
				helper.Write("SelectedColumns", lst);
			}
		}

		/// <summary>
		/// Drops the cached saved-query table before the base disposal.
		/// </summary>
		public override void Dispose()
		{
			_SavedQueryData = null;
			base.Dispose();
		}
	}

	namespace Properties
	{
		/// <summary>
		/// Default is one synchronized shared instance. DataApiUrlTemplate holds the {0} slot that
		/// GetUrl and GetTables fill with the license key.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
		internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
		{
			public static Settings Default { get; } = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));
			[global::System.Configuration.ApplicationScopedSettingAttribute()]
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
			[global::System.Configuration.DefaultSettingValueAttribute(@"https://www.b2bselect.de/embedded")]
			public string B2BSelectEntryUrl => ((string)(this["B2BSelectEntryUrl"]));
			[global::System.Configuration.ApplicationScopedSettingAttribute()]
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
			[global::System.Configuration.DefaultSettingValueAttribute(@"https://www.b2bselect.de/api")]
			public string B2BAPIUrl => ((string)(this["B2BAPIUrl"]));
			[global::System.Configuration.ApplicationScopedSettingAttribute()]
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
			[global::System.Configuration.DefaultSettingValueAttribute(@"https://daten.gartavel.de/data/v1/{0}/")]
			public string DataApiUrlTemplate => ((string)(this["DataApiUrlTemplate"]));
		}
	}
}
