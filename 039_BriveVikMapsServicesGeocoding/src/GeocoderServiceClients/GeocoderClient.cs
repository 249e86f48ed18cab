/*
 * Maps each endpoint of the geocoding part to a typed call on the base class. GET calls pass their
 * arguments as a query dictionary, and the base leaves out any entry whose value is null. POST
 * calls send the request object as a JSON body. Every call throws InvalidOperationException when
 * no address is configured, and throws HttpRequestException on a non-success status.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.GeocoderService.Models.Geocoder;

namespace BriveVik.GeocoderService.Clients.Geocoder
{
	/// <summary>
	/// Client of the geocoding part of the geocoder service:
	/// GET  geocoder/supportedcountries?license&amp;language&amp;provider -> SupportedCountriesResponse
	/// GET  geocoder/supportedcountries/at?license&amp;lat&amp;lon&amp;language&amp;provider -> SupportedCountriesResponse
	/// GET  geocoder/supportedcountries/all?license&amp;provider -> SupportedCountriesResponse
	/// GET  geocoder/quota?license&amp;language -> QuotaResponse
	/// POST geocoder/geocode (GeocoderRequest) -> GeocoderResponse
	/// POST geocoder/autosuggest (AutoSuggestRequest) -> AutoSuggestResponse
	/// </summary>
	public class GeocoderClient : GeocoderServiceClientBase
	{
		public GeocoderClient(string baseUrl) : base(baseUrl)
		{
		}

		/// <summary>Creates a client on the configured service address.</summary>
		public static GeocoderClient Create()
		{
			// If the configured address is missing, the client is still created, and IsConfigured
			// tells callers not to use it.
			return new GeocoderClient(GetConfiguredBaseUrl());
		}

		public Task<SupportedCountriesResponse> GetSupportedCountriesAsync(string license, string language, string provider, CancellationToken token)
		{
			return GetAsync<SupportedCountriesResponse>("geocoder/supportedcountries", new Dictionary<string, object> {
				{ "license", license }, { "language", language }, { "provider", provider } }, token);
		}

		public Task<SupportedCountriesResponse> GetSupportedCountriesAtAsync(string license, double lat, double lon, string language, string provider)
		{
			// The coordinates are formatted with the invariant culture, e.g. 48.5 and not 48,5.
			// Like the "all" variant below, this call takes no token and cannot be cancelled.
			return GetAsync<SupportedCountriesResponse>("geocoder/supportedcountries/at", new Dictionary<string, object> {
				{ "license", license }, { "lat", lat }, { "lon", lon }, { "language", language }, { "provider", provider } }, CancellationToken.None);
		}

		public Task<SupportedCountriesResponse> GetAllSupportedCountriesAsync(string license, string provider)
		{
			return GetAsync<SupportedCountriesResponse>("geocoder/supportedcountries/all", new Dictionary<string, object> {
				{ "license", license }, { "provider", provider } }, CancellationToken.None);
		}

		public Task<BriveVik.GeocoderService.Models.Common.QuotaResponse> GetQuotaAsync(string license, string language, CancellationToken token)
		{
			return GetAsync<BriveVik.GeocoderService.Models.Common.QuotaResponse>("geocoder/quota", new Dictionary<string, object> {

				{ "license", license }, { "language", language } }, token);
		}

		public Task<GeocoderResponse> PostGeocodeAsync(GeocoderRequest request, CancellationToken token)
		{
			return PostAsync<GeocoderResponse>("geocoder/geocode", request, token);
		}

		/// <summary>
		/// Despite its name, this method sends a POST with the request as its JSON body.
		/// </summary>
		public Task<AutoSuggestResponse> GetAutoSuggest(AutoSuggestRequest request, CancellationToken token)
		{
			return PostAsync<AutoSuggestResponse>("geocoder/autosuggest", request, token);
		}
	}
}
