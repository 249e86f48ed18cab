/*
 * Downloads one purchased address selection from a web API and hands it to the import framework as
 * a DataTable. Each request first logs in at the token endpoint with the license ID and a password
 * derived from it, then sends the returned bearer token. The download is cached in _Table. Schema,
 * Preview, Table and both readers all go through ReadTable. Setting CartID or SelectionID, reading
 * XML, Refresh and Dispose all clear the cache, so the next access downloads again. The settings
 * are stored as XML attributes and edited by the PickData page that PropertyPages creates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using BriveVik.B2BSelect.Models;
using BriveVik.Common.Graphics;
using BriveVik.Common.Web;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Services.Licenses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Data.Providers.Gartavel
{
	/// <summary>
	/// Data provider for the business addresses bought in the B2BSelect shop. The user signs in
	/// with the license ID (as in the shop browser); the provider lists the purchased selections
	/// (AllDataAvailable, shown by the PickData page) and downloads the one named by CartID and
	/// SelectionID as a table.
	/// </summary>
	public class B2BSelectDataProvider : BriveVik.Common.ComponentModel.LTComponent, BriveVik.Data.Common.Winforms.IDataProviderUI, IDataProvider, IIconProvider
	{
		/// <summary>
		/// Row limit for ReadPreview; a selection with fewer rows is previewed in full.
		/// </summary>
		private const int PreviewRows = 15;

		private string _TableName;
		private Guid _CartID;
		private Guid _SelectionID;
		private List<BriveVik.Common.Controls.Wizard.WizardPage> _PropertyPages;
		/// <summary>
		/// Null until ReadTable first succeeds, and null again after Refresh.
		/// </summary>
		private DataTable _Table;

		public B2BSelectDataProvider()
		{
			CultureInfo = CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// A provider fixed to one purchased selection, e.g. right after buying it in the shop.
		/// </summary>
		public static B2BSelectDataProvider InitWithIds((Guid CartID, Guid SelectionID) ids)
		{
			var result = new B2BSelectDataProvider();
			// Sets the fields rather than the properties, so no Refresh or SettingsChanged runs on
			// a provider nobody has subscribed to yet.
			result._CartID = ids.CartID;
			result._SelectionID = ids.SelectionID;
			return result;
		}

		#region Provider Description

		public string Title => Properties.Resources.CommandImportB2BSelectCaption;

		public string Description => Properties.Resources.DetailsDialog;

		public string TableTitle => Properties.Resources.Addresses;

		public IImage GetIcon(IconProviderArgs args)
		{
			return XamlImage.GetBitmap(Properties.Resources.icon_shop, args.Size, args.BackColor, false);
		}

		/// <summary>
		/// Needs a license with an ID, which is the shop login.
		/// </summary>
		public bool CanUseProvider => GetLicenseID() != null;

		public bool CanSerialize => true;

		#endregion

		public IServiceProvider ServiceProvider { get; set; }

		public CultureInfo CultureInfo { get; set; }

		public Guid CartID
		{
			get { return _CartID; }
			set
			{
				_CartID = value;
				// The cache is cleared before the event, so handlers that read data get the new
				// selection.
				Refresh();
				RaiseSettingsChanced();
			}
		}

		public Guid SelectionID
		{
			get { return _SelectionID; }
			set
			{
				_SelectionID = value;
				Refresh();
				RaiseSettingsChanced();
			}
		}

		public string TableName
		{
			get { return _TableName; }
			set
			{
				_TableName = value;
				RaiseSettingsChanced();
			}
		}

		#region Web service

		/// <summary>
		/// Trimming and re-appending the slash makes a base of "x" or "x/" both become "x/", so
		/// appending "token", "history" or "download" builds a valid path.
		/// </summary>
		private static string ApiUrl => Properties.Settings.Default.B2BAPIUrl.TrimEnd('/') + "/";

		private string GetLicenseID()
		{
			var license = ServiceProvider.GetService<License>();
			// Null when no License is available or it has no info; that makes CanUseProvider false
			// and CreateClientAsync throw.
			return license?.LicenseInfo?.ID;
		}

		/// <summary>
		/// The same login as the shop browser: the license ID and the Base64 SHA-256 of it with the
		/// fixed suffix.
		/// </summary>
		private static string GetPassword(string username)
		{
			using (SHA256 hash = SHA256.Create())
			{
				// SHA-256 of the UTF-8 bytes of the ID plus the suffix gives 32 bytes, which
				// Base64 turns into a 44-character string.
				byte[] hashdata = hash.ComputeHash(Encoding.UTF8.GetBytes(username + ";<PASSWORD_SALT>"));
				return Convert.ToBase64String(hashdata);
			}
		}

		/// <summary>
		/// Each call returns a new, logged-in client that the caller must dispose; if the login
		/// fails, the client is disposed before the exception propagates.
		/// </summary>
		private async Task<HttpClient> CreateClientAsync()
		{
			string username = GetLicenseID();
			if (username == null)
				throw new InvalidOperationException("Invalid License");

			var client = RequestHelper.CreateDefaultHttpClient();
			try
			{
				var login = new FormUrlEncodedContent(new[]
				{
					new KeyValuePair<string, string>("username", username),
					new KeyValuePair<string, string>("password", GetPassword(username)),
				});
				using (var response = await client.PostAsync(ApiUrl + "token", login).ConfigureAwait(false))
				{
					response.EnsureSuccessStatusCode();
					string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					var token = JsonConvert.DeserializeObject<TokenResponseModel>(json);
					// If the body deserializes to null, token?.Bearer avoids an exception here,
					// and the header carries the scheme with no token.
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token?.Bearer);
				}
				return client;
			}
			catch
			{
				client.Dispose();
				throw;
			}
		}

		/// <summary>
		/// All selections of all carts bought so far.
		/// </summary>
		public async Task<IEnumerable<CartEntry>> AllDataAvailable()
		{
			using (var client = await CreateClientAsync().ConfigureAwait(false))
			using (var response = await client.GetAsync(ApiUrl + "history").ConfigureAwait(false))
			{
				response.EnsureSuccessStatusCode();
				string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				var history = JsonConvert.DeserializeObject<HistoryModel>(json);
				if (history?.Carts == null)
					return Enumerable.Empty<CartEntry>();
				// Carts with null selections are skipped and the rest are flattened into one list
				// of every selection across all carts.
				return history.Carts.Where(_c => _c?.Selections != null).SelectMany(_c => _c.Selections).ToList();
			}
		}

		/// <summary>
		/// Downloads the selection as JSON rows; each property becomes a text column.
		/// </summary>
		private async Task<DataTable> DownloadAsync()
		{
			// Accept asks for JSON rows, the format CreateTable parses.
			var model = new DownloadModel { cartID = _CartID, selectionID = _SelectionID, Accept = "application/json" };
			using (var client = await CreateClientAsync().ConfigureAwait(false))
			{
				var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
				using (var response = await client.PostAsync(ApiUrl + "download", content).ConfigureAwait(false))
				{
					response.EnsureSuccessStatusCode();
					string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					return CreateTable(JArray.Parse(json));
				}
			}
		}

		private DataTable CreateTable(JArray rows)
		{
			// An empty TableName falls back to "B2BSelect".
			var table = new DataTable(string.IsNullOrEmpty(TableName) ? "B2BSelect" : TableName);
			table.Locale = CultureInfo ?? CultureInfo.CurrentCulture;
			// The first pass collects every property name across all rows in first-seen order, so
			// rows with different properties fit. For example, rows {a,b} and {b,c} give columns
			// a, b, c, and the first row's c stays DBNull. Entries that are not objects are
			// skipped.
			foreach (JObject row in rows.OfType<JObject>())
				foreach (var property in row.Properties())
					if (!table.Columns.Contains(property.Name))
						table.Columns.Add(property.Name, typeof(string));
			foreach (JObject row in rows.OfType<JObject>())
			{
				DataRow dataRow = table.NewRow();
				foreach (var property in row.Properties())
				{
					JToken value = property.Value;
					// JSON null becomes DBNull. Scalars are formatted in the invariant culture
					// regardless of Locale, so 1.5 becomes "1.5". Arrays and nested objects are
					// kept as compact JSON text.
					if (value == null || value.Type == JTokenType.Null)
						dataRow[property.Name] = DBNull.Value;
					else
						dataRow[property.Name] = value is JValue ? Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture) : value.ToString(Newtonsoft.Json.Formatting.None);
				}
				table.Rows.Add(dataRow);
			}
			// Marks every row Unchanged, so copies and readers see loaded rather than added rows.
			table.AcceptChanges();
			return table;
		}

		private DataTable ReadTable()
		{
			if (_Table != null)
				return _Table;
			// Without both IDs there is nothing to fetch, so the NoData message is thrown before
			// any request.
			if (_CartID == Guid.Empty || _SelectionID == Guid.Empty)
				throw new InvalidOperationException(Properties.Resources.NoData);
			try
			{
				// Blocks until the download finishes. Result wraps failures in an
				// AggregateException, and the catch rethrows the inner HTTP or JSON exception.
				_Table = Task.Run(() => DownloadAsync()).Result;
			}
			catch (AggregateException ex)
			{
				throw ex.InnerException;
			}
			return _Table;
		}

		private DataTable ReadPreview()
		{
			DataTable table = ReadTable();
			// Clone copies only the columns, and ImportRow copies the first PreviewRows rows, so
			// the cached table is left as it is.
			DataTable preview = table.Clone();
			foreach (DataRow row in table.Rows.Cast<DataRow>().Take(PreviewRows))
				preview.ImportRow(row);
			return preview;
		}

		#endregion

		#region IDataProvider Members

		public void TryRetrieveData()
		{
			ReadTable();
		}

		public bool CanRetrieveData
		{
			get
			{
				try
				{
					// On its first call this performs the full download. Any exception yields
					// false, and a success leaves the table cached for later reads.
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
		/// Schema is a clone and Table is a copy, so callers can change them without touching the
		/// cache; the readers read the cache itself.
		/// </summary>
		public DataTable Schema => ReadTable().Clone();

		public DataTable Preview => ReadPreview();

		public DataTable Table => ReadTable().Copy();

		public IDataReader CreateReader()
		{
			return ReadTable().CreateDataReader();
		}

		public IDataReader CreatePreviewReader()
		{
			return ReadPreview().CreateDataReader();
		}

		/// <summary>
		/// Drops the downloaded table; the next access downloads again.
		/// </summary>
		public void Refresh()
		{
			_Table = null;
		}

		public event EventHandler SettingsChanged;

		private void RaiseSettingsChanced()
		{
			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}

		public List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
		{
			get
			{
				if (_PropertyPages == null)
				{
					_PropertyPages = new List<BriveVik.Common.Controls.Wizard.WizardPage>();
					_PropertyPages.Add(new BriveVik.Data.Providers.Gartavel.B2BSelect.UI.PickData() { Provider = this });
				}
				return _PropertyPages;
			}
		}

		#endregion

		#region IXmlSerializable Members

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// A missing attribute keeps the current value; text that is not a valid Guid or
			// culture name throws.
			CultureInfo = new CultureInfo(helper.GetAttribute("Culture", CultureInfo.ToString()));
			_CartID = new Guid(helper.GetAttribute("CartID", _CartID.ToString()));
			_SelectionID = new Guid(helper.GetAttribute("SelectionID", _SelectionID.ToString()));
			_TableName = helper.GetAttribute("TableName", _TableName);
			helper.ReadElements(base.ReadXml);
			// The IDs may have changed, so the cache is dropped. No SettingsChanged is raised
			// here.
			Refresh();
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Culture", CultureInfo.ToString());
			helper.WriteAttributeString("CartID", _CartID.ToString());
			helper.WriteAttributeString("SelectionID", _SelectionID.ToString());
			helper.WriteAttributeString("TableName", _TableName);
			helper.WriteBaseClass(base.WriteXml);
		}

		#endregion

		public override void Dispose()
		{
			// Handlers are dropped, the pages disposed and the cache cleared before the base class
			// disposes.
			SettingsChanged = null;
			if (_PropertyPages != null)
			{
				foreach (var item in _PropertyPages)
					item.Dispose();
				_PropertyPages.Clear();
			}
			Refresh();
			base.Dispose();
		}
	}
}
