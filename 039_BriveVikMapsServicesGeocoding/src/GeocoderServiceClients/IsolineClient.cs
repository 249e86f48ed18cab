using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.GeocoderService.Models.Isoline;

namespace BriveVik.GeocoderService.Clients.Isoline
{
	/// <summary>
	/// Client of the isoline part of the geocoder service:
	/// POST isoline (IsolineRequest) -> IsolineResponse
	/// GET  isoline/quota?license&amp;language -> QuotaResponse (Models.Isoline)
	/// </summary>
	public class IsolineClient : GeocoderServiceClientBase
	{
		public IsolineClient(string baseUrl) : base(baseUrl)
		{
		}

		/// <summary>Creates a client on the configured service address.</summary>
		public static IsolineClient Create()
		{
			return new IsolineClient(GetConfiguredBaseUrl());
		}

		public Task<IsolineResponse> PostIsolineAsync(IsolineRequest request, CancellationToken token)
		{
			return PostAsync<IsolineResponse>("isoline", request, token);
		}

		public Task<QuotaResponse> GetQuotaAsync(string license, string language)
		{
			return GetAsync<QuotaResponse>("isoline/quota", new Dictionary<string, object> {
				{ "license", license }, { "language", language } }, CancellationToken.None);
		}
	}
}
