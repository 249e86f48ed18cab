using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Routing;

namespace BriveVik.GeocoderService.Clients.Routing
{
	/// <summary>
	/// Client of the routing part of the geocoder service:
	/// POST route (RouteRequest) -> RouteResponse
	/// GET  route/supportedtransportations?license&amp;provider -> SupportedTransportationResponse
	/// </summary>
	public class RouteClient : GeocoderServiceClientBase
	{
		public RouteClient(string baseUrl) : base(baseUrl)
		{
		}

		/// <summary>Creates a client on the configured service address.</summary>
		public static RouteClient Create()
		{
			return new RouteClient(GetConfiguredBaseUrl());
		}

		public Task<RouteResponse> PostRouteAsync(RouteRequest request, CancellationToken token)
		{
			return PostAsync<RouteResponse>("route", request, token);
		}

		public Task<SupportedTransportationResponse> GetSupportedTransportationsAsync(string license, string provider, CancellationToken token)
		{
			return GetAsync<SupportedTransportationResponse>("route/supportedtransportations", new Dictionary<string, object> {
				{ "license", license }, { "provider", provider } }, token);
		}
	}
}
