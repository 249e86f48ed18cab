/*
 * Loads an OData JSON result into DataTables on demand, one for the preview and one for the full
 * read. Every data member (Schema, Preview, Table, CreateReader, CreatePreviewReader,
 * CanRetrieveData) goes through ReadTable, which builds the URL, drains an ODataReader
 * synchronously, infers column types and caches the table for its mode. Changing Url or TableName
 * clears both caches and raises SettingsChanged. ReadXml restores the same settings straight into
 * the fields and then clears the caches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.OData.OData
{
	/// <summary>
	/// OData provider that reads the JSON result of a URL (GetUrl, GetPreviewUrl) with an
	/// ODataReader instead of the metadata-based client of ODataProvider. The columns come from the
	/// entries: a column per property, typed by its values (integers, numbers, booleans, dates,
	/// otherwise text). Preview and full result are kept until Refresh.
	/// </summary>
	public class ODataProvider2 : BriveVik.Common.ComponentModel.LTComponent, BriveVik.Data.Common.Winforms.IDataProviderUI, IDataProvider, IIconProvider
	{
		private string _Url;
		protected string _TableName;
		protected List<BriveVik.Common.Controls.Wizard.WizardPage> _PropertyPages;
		protected ODataReader _reader;
		/// <summary>
		/// A null value means the table for that mode has not been read since the last Refresh.
		/// </summary>
		private DataTable _PreviewTable;
		private DataTable _Table;

		public ODataProvider2()
		{
			// The culture is used as the Locale of created tables and is written to and read from
			// XML.
			CultureInfo = CultureInfo.CurrentCulture;
			Credentials = new ODataCredentials();
		}

		#region Provider Description

		public virtual string Title => Properties.Resources.Title;

		public virtual string Description => Properties.Resources.Description;

		public virtual string TableTitle => Properties.Resources.TableTitle;

		public virtual IImage GetIcon(IconProviderArgs args)
		{
			return XamlImage.GetBitmap(Properties.Resources.OData1, args.Size, args.BackColor, false);
		}

		public virtual bool CanUseProvider => true;

		public virtual bool CanSerialize => true;

		#endregion

		public IServiceProvider ServiceProvider { get; set; }

		public CultureInfo CultureInfo { get; set; }

		public ODataCredentials Credentials { get; set; }

		public virtual string Url
		{
			get { return _Url; }
			set
			{
				_Url = value;
				// Clearing the cache before raising the event means handlers that read data get
				// results for the new URL.
				Refresh();
				RaiseSettingsChanced();
			}
		}

		public virtual string TableName
		{
			get { return _TableName; }
			set
			{
				_TableName = value;
				Refresh();
				RaiseSettingsChanced();
			}
		}

		/// <summary>
		/// The total number of rows the service reported for the last request, if any.
		/// </summary>
		public int? RowCount => _reader?.RowCount;

		/// <summary>
		/// The service root joined with the table name.
		/// </summary>
		protected virtual string GetUrl()
		{
			// With an empty TableName the Url is returned as is, possibly null. Otherwise a Url
			// ending in "svc/" with TableName "Orders" becomes "…svc/Orders", since only one slash
			// is kept.
			if (string.IsNullOrEmpty(TableName))
				return Url;
			return (Url ?? string.Empty).TrimEnd('/') + "/" + TableName;
		}

		/// <summary>
		/// GetUrl limited to the first 15 rows.
		/// </summary>
		protected virtual string GetPreviewUrl()
		{
			var url = new UriBuilder(GetUrl());
			string top = "$top=15";
			// The getter returns the query with its leading '?', which is trimmed before
			// reassigning. An existing query "a=1" becomes "a=1&$top=15".
			url.Query = string.IsNullOrEmpty(url.Query) ? top : url.Query.TrimStart('?') + "&" + top;
			return url.ToString();
		}

		#region IDataProvider Members

		public void TryRetrieveData()
		{
			TryRetrieveData(true);
		}

		/// <summary>
		/// Reads the preview or the full result; a failing request throws.
		/// </summary>
		public virtual void TryRetrieveData(bool preview)
		{
			ReadTable(preview);
		}

		public bool CanRetrieveData
		{
			get
			{
				// This performs a real preview request, and any exception yields false. On success
				// the preview table stays cached, so a following Preview does not ask the service
				// again.
				try
				{
					TryRetrieveData();
					return true;
				}
				catch
				{
				}
				return false;
			}
		}

		public bool Prepare()
		{
			return true;
		}

		/// <summary>
		/// The columns of the result, without rows.
		/// </summary>
		public virtual DataTable Schema => ReadTable(true).Clone();

		/// <summary>
		/// Copy and Clone hand out independent tables, so callers cannot change the cached ones.
		/// </summary>
		public DataTable Preview => ReadTable(true).Copy();

		public DataTable Table => ReadTable(false).Copy();

		public virtual IDataReader CreateReader()
		{
			// These readers read directly from the cached table, without copying it.
			return ReadTable(false).CreateDataReader();
		}

		public virtual IDataReader CreatePreviewReader()
		{
			return ReadTable(true).CreateDataReader();
		}

		/// <summary>
		/// Drops the results read so far; the next access asks the service again.
		/// </summary>
		public void Refresh()
		{
			// _reader is left as is, so RowCount still reports the last request until the next
			// read.
			_PreviewTable = null;
			_Table = null;
		}

		public event EventHandler SettingsChanged;

		protected void RaiseSettingsChanced()
		{
			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}

		public virtual List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
		{
			get
			{
				if (_PropertyPages == null)
					_PropertyPages = new List<BriveVik.Common.Controls.Wizard.WizardPage>();
				return _PropertyPages;
			}
		}

		#endregion

		#region Reading

		private DataTable ReadTable(bool preview)
		{
			DataTable cached = preview ? _PreviewTable : _Table;
			if (cached != null)
				return cached;

			// A new reader is created for each read that misses the cache. Keeping it in _reader
			// makes RowCount follow the most recent request.
			var reader = new ODataReader(Credentials, preview ? GetPreviewUrl() : GetUrl()) { IsPreview = preview };
			_reader = reader;
			var entries = new List<JObject>();
			try
			{
				// The async loop runs on the thread pool and is waited on there, so its
				// continuations do not need the caller's synchronization context while Wait blocks
				// it.
				Task.Run(async () =>
				{
					while (await reader.ReadAsync().ConfigureAwait(false))
						entries.Add(reader.CurrentEntry);
				}).Wait();
			}
			catch (AggregateException ex)
			{
				// The task wrapper is unwrapped, so callers see the reader's own exception, such
				// as the HTTP error text.
				throw ex.InnerException;
			}

			// The table is cached only after a complete read. A failed request leaves the cache
			// empty, so the next access tries again.
			DataTable table = CreateTable(entries);
			if (preview)
				_PreviewTable = table;
			else
				_Table = table;
			return table;
		}

		private DataTable CreateTable(List<JObject> entries)
		{
			var table = new DataTable(string.IsNullOrEmpty(TableName) ? "table" : TableName);
			table.Locale = CultureInfo ?? CultureInfo.CurrentCulture;

			// Columns in the order the properties first appear; annotations are left out.
			var names = new List<string>();
			foreach (var entry in entries)
				foreach (var property in entry.Properties())
					if (!property.Name.Contains("@") && !names.Contains(property.Name))
						names.Add(property.Name);

			foreach (string name in names)
				table.Columns.Add(name, GetColumnType(entries.Select(_e => _e[name])));

			foreach (var entry in entries)
			{
				DataRow row = table.NewRow();
				foreach (DataColumn column in table.Columns)
				{
					JToken token = entry[column.ColumnName];
					row[column] = ToValue(token, column.DataType);
				}
				table.Rows.Add(row);
			}
			// AcceptChanges leaves the freshly added rows in the Unchanged state.
			table.AcceptChanges();
			return table;
		}

		private static Type GetColumnType(IEnumerable<JToken> tokens)
		{
			// Null and missing values are ignored. For example, values 1, 2.5 and null give
			// {Integer, Float}, which maps to double. Integers only give long. All-null or no
			// entries give an empty list, which maps to string, as do mixes such as Integer with
			// String.
			var types = tokens.Where(_t => _t != null && _t.Type != JTokenType.Null && _t.Type != JTokenType.Undefined)
			                  .Select(_t => _t.Type).Distinct().ToList();
			if (types.Count == 1)
			{
				switch (types[0])
				{
					case JTokenType.Integer: return typeof(long);
					case JTokenType.Float: return typeof(double);
					case JTokenType.Boolean: return typeof(bool);
					case JTokenType.Date: return typeof(DateTime);
				}
			}
			else if (types.Count == 2 && types.Contains(JTokenType.Integer) && types.Contains(JTokenType.Float))
			{
				return typeof(double);
			}
			return typeof(string);
		}

		private static object ToValue(JToken token, Type type)
		{
			// A missing or null token becomes DBNull.
			if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
				return DBNull.Value;
			if (type == typeof(string))
				return token is JValue ? Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture) : token.ToString(Newtonsoft.Json.Formatting.None);
			// Only columns with a single inferred scalar type reach this line, so the token is a
			// JValue that converts invariantly, for example a long into a double column.
			return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
		}

		#endregion

		#region IXmlSerializable Members

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// Current values act as defaults for missing attributes. The fields are assigned
			// directly, bypassing the setters, so no SettingsChanged is raised; Refresh then
			// discards data read under the old settings.
			CultureInfo = new CultureInfo(helper.GetAttribute("Culture", CultureInfo.ToString()));
			_Url = helper.GetAttribute("Url", _Url);
			_TableName = helper.GetAttribute("EntitySet", _TableName);
			helper.AddCustomHandler("Credentials", Credentials);
			helper.ReadElements(base.ReadXml);
			Refresh();
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			// The attribute names match those ReadXml expects. "EntitySet" carries TableName.
			helper.WriteAttributeString("Culture", CultureInfo.ToString());
			helper.WriteAttributeString("Url", _Url);
			helper.WriteAttributeString("EntitySet", _TableName);
			helper.WriteBaseClass(base.WriteXml);
			helper.Write("Credentials", Credentials);
		}

		#endregion

		public override void Dispose()
		{
			// Dropping subscribers first keeps handlers from running during disposal, before pages
			// and cached tables are released.
			SettingsChanged = null;
			if (_PropertyPages != null)
			{
				foreach (var item in _PropertyPages)
					item.Dispose();
				_PropertyPages.Clear();
			}
			Refresh();
			_reader = null;
			base.Dispose();
		}
	}
}
