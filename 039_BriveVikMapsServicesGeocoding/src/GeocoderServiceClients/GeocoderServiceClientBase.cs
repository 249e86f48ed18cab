using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace BriveVik.GeocoderService.Clients
{
	/// <summary>
	/// Common part of the clients of the program's geocoder web service (geocoding, isolines,
	/// routing). The service address comes only from the configuration (appSettings key
	/// <see cref="ServiceUrlSettingsKey"/>); without it every call fails with an
	/// InvalidOperationException, which the callers handle like a server error.
	/// Requests and answers are the JSON forms of the models in BriveVik.GeocoderService.Models.
	/// </summary>
	public abstract class GeocoderServiceClientBase
	{
		/// <summary>appSettings key holding the base address of the geocoder service.</summary>
		public const string ServiceUrlSettingsKey = "BriveVik.GeocoderService.Url";

		private static readonly Lazy<HttpClient> s_httpClient = new Lazy<HttpClient>(() => new HttpClient());

		protected GeocoderServiceClientBase(string baseUrl)
		{
			BaseUrl = baseUrl;
		}

		/// <summary>
		/// Product name sent as the User-Agent of each request.
		/// </summary>
		public static string UserAgentProductName { get; set; }

		/// <summary>Base address of the service, without trailing slash; null when not configured.</summary>
		public string BaseUrl { get; private set; }

		public bool IsConfigured
		{
			get { return !string.IsNullOrEmpty(BaseUrl); }
		}

		/// <summary>Reads the configured service address.</summary>
		public static string GetConfiguredBaseUrl()
		{
			string url = null;
			try {
				url = ConfigurationManager.AppSettings[ServiceUrlSettingsKey];
			}
			catch (ConfigurationErrorsException) {
			}
			return string.IsNullOrWhiteSpace(url) ? null : url.Trim().TrimEnd('/');
		}

		protected Task<T> GetAsync<T>(string path, IEnumerable<KeyValuePair<string, object>> query, CancellationToken token)
		{
			return SendAsync<T>(HttpMethod.Get, BuildUrl(path, query), null, token);
		}

		protected Task<T> PostAsync<T>(string path, object body, CancellationToken token)
		{
			return SendAsync<T>(HttpMethod.Post, BuildUrl(path, null), body, token);
		}

		private string BuildUrl(string path, IEnumerable<KeyValuePair<string, object>> query)
		{
			if (!IsConfigured) {
				throw new InvalidOperationException("No geocoder service address configured (appSettings '" + ServiceUrlSettingsKey + "').");
			}

			var sb = new StringBuilder(BaseUrl).Append('/').Append(path.TrimStart('/'));
			if (query != null) {
				char sep = '?';
				foreach (var kv in query.Where(_kv => _kv.Value != null)) {
					sb.Append(sep).Append(Uri.EscapeDataString(kv.Key)).Append('=')
						.Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
					sep = '&';
				}
			}
			return sb.ToString();
		}

		private static async Task<T> SendAsync<T>(HttpMethod method, string url, object body, CancellationToken token)
		{
			using (var request = new HttpRequestMessage(method, url)) {
				if (!string.IsNullOrEmpty(UserAgentProductName)) {
					request.Headers.TryAddWithoutValidation("User-Agent", UserAgentProductName);
				}
				if (body != null) {
					request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
				}

				using (var response = await s_httpClient.Value.SendAsync(request, token).ConfigureAwait(false)) {
					string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) {
						throw new HttpRequestException(string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2} {3}", method, url, (int)response.StatusCode, text));
					}
					if (string.IsNullOrWhiteSpace(text)) {
						return default(T);
					}
					return JsonConvert.DeserializeObject<T>(text);
				}
			}
		}
	}
}
