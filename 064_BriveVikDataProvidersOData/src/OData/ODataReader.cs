using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BriveVik.Common.Web;

namespace BriveVik.Data.Providers.OData.OData
{
	/// <summary>
	/// Reads the entries of an OData (JSON) result page by page: each entry of the "value" array
	/// becomes the current row. Further pages are fetched from "@odata.nextLink", except in preview
	/// mode, which reads the first page only. "@odata.count" gives RowCount.
	/// </summary>
	public class ODataReader
	{
		private readonly ODataCredentials _Credentials;
		private string _NextUrl;
		private List<JObject> _Page;
		private int _Index;

		public ODataReader(ODataCredentials credentials, string url)
		{
			if (string.IsNullOrEmpty(url))
				throw new ArgumentNullException(nameof(url));
			_Credentials = credentials;
			_NextUrl = url;
		}

		/// <summary>
		/// Only the first page is read.
		/// </summary>
		public bool IsPreview { get; set; }

		/// <summary>
		/// The total number of rows reported by the service ("@odata.count"), null when not sent.
		/// </summary>
		public int? RowCount { get; private set; }

		/// <summary>
		/// Credits the service charges per row, when the service reports it with the result.
		/// </summary>
		public int? CreditsPerRow { get; private set; }

		/// <summary>
		/// The current entry, null before the first and after the last Read.
		/// </summary>
		public JObject CurrentEntry { get; private set; }

		/// <summary>
		/// The value of a property of the current entry: DBNull when missing or null, nested
		/// objects and arrays as JSON text.
		/// </summary>
		public object this[string name]
		{
			get
			{
				JToken token = CurrentEntry?[name];
				if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
					return DBNull.Value;
				var value = token as JValue;
				if (value != null)
					return value.Value ?? DBNull.Value;
				return token.ToString(Formatting.None);
			}
		}

		/// <summary>
		/// Moves to the next entry, fetching the next page when the current one is used up.
		/// </summary>
		public async Task<bool> ReadAsync()
		{
			while (_Page == null || _Index + 1 >= _Page.Count)
			{
				if (_NextUrl == null)
				{
					CurrentEntry = null;
					return false;
				}
				await LoadPageAsync(_NextUrl).ConfigureAwait(false);
			}
			_Index++;
			CurrentEntry = _Page[_Index];
			return true;
		}

		private async Task LoadPageAsync(string url)
		{
			using (var handler = CreateHandler())
			using (var client = new HttpClient(handler))
			{
				client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
				using (var response = await client.GetAsync(url).ConfigureAwait(false))
				{
					string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						throw new InvalidODataException(string.Format("{0} ({1}): {2}", (int)response.StatusCode, response.ReasonPhrase, text));

					IEnumerable<string> values;
					foreach (var header in response.Headers)
					{
						if (header.Key.EndsWith("CreditsPerRow", StringComparison.OrdinalIgnoreCase)
							&& (values = header.Value) != null)
						{
							int credits;
							if (int.TryParse(values.FirstOrDefault(), out credits))
								CreditsPerRow = credits;
						}
					}

					JObject root = JObject.Parse(text);
					_Page = (root["value"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
					_Index = -1;

					foreach (var property in root.Properties())
					{
						if (property.Name.EndsWith("@odata.count", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.Integer)
							RowCount = property.Value.Value<int>();
						else if (property.Name.EndsWith("CreditsPerRow", StringComparison.OrdinalIgnoreCase) && property.Value.Type == JTokenType.Integer)
							CreditsPerRow = property.Value.Value<int>();
					}

					string next = IsPreview ? null : (string)root["@odata.nextLink"];
					// A relative next link is resolved against the page it came from.
					_NextUrl = string.IsNullOrEmpty(next) ? null : new Uri(new Uri(url), next).ToString();
				}
			}
		}

		private HttpClientHandler CreateHandler()
		{
			var handler = new HttpClientHandler
			{
				AllowAutoRedirect = true,
				Proxy = Proxy.GetDefaultProxy(),
				UseProxy = true
			};
			if (_Credentials != null)
			{
				switch (_Credentials.Mode)
				{
					case ODataAuthenticationMode.Windows:
						handler.UseDefaultCredentials = true;
						break;
					case ODataAuthenticationMode.UsernamePassword:
						handler.Credentials = new NetworkCredential(_Credentials.Username, _Credentials.Password, _Credentials.Domain);
						break;
				}
			}
			return handler;
		}
	}
}
