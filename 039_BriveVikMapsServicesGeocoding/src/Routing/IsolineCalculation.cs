using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.Drawing;
using BriveVik.GeocoderService.Clients.Isoline;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;

namespace BriveVik.Maps.Services
{
	/// <summary>
	/// Isoline (reachable area) calculation through the isoline part of the geocoder service (see
	/// IsolineClient).
	/// </summary>
	public class IsolineCalculation
	{
		private static readonly Lazy<IsolineCalculation> s_instance = new Lazy<IsolineCalculation>(() => new IsolineCalculation());

		private readonly IsolineClient _client;

		private IsolineCalculation()
		{
			_client = IsolineClient.Create();
		}

		public static IsolineCalculation Instance
		{
			get { return s_instance.Value; }
		}

		/// <summary>
		/// Supplies licence id and provider for the requests; set by the application at start.
		/// </summary>
		public static Func<Maps.Services.LicenseInitializer> LicenseInitializer { get; set; }

		/// <summary>True when a service address is configured.</summary>
		public bool IsAvailable
		{
			get { return _client.IsConfigured; }
		}

		public Maps.Services.LicenseInitializer GetLicenseInfo()
		{
			return LicenseInitializer?.Invoke() ?? new Maps.Services.LicenseInitializer();
		}

		/// <summary>
		/// Remaining quota of the licence as text, one line per product.
		/// </summary>
		public async Task<string> GetQuotaInfo(string providerName)
		{
			var response = await _client.GetQuotaAsync(GetLicenseInfo().LicenseId, CultureInfo.CurrentUICulture.Name).ConfigureAwait(false);
			if (response?.Products == null) {
				return null;
			}
			return string.Join(Environment.NewLine, response.Products.Select(_p => string.Format(CultureInfo.CurrentCulture, "{0}: {1}/{2}", _p.Description, _p.Remaining, _p.Total)));
		}

		/// <summary>
		/// Isoline around <paramref name="center"/>, given and returned in the coordinates of
		/// <paramref name="spatialReference"/>; range in metres or seconds after
		/// <paramref name="rangeType"/>.
		/// </summary>
		public async Task<PolyPolygonF> CalcIsolineAsync(PointF center, SpatialReference spatialReference, double range, RangeTypes rangeType, CancellationToken token)
		{
			Projection.Projection toLatLon = null;
			if (spatialReference != null && !spatialReference.Equals(SpatialReference.LatLonWGS84)) {
				toLatLon = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, spatialReference);
				center = toLatLon.Retransform(center);
			}

			var request = new IsolineRequest {
				CenterLat = center.Y,
				CenterLon = center.X,
				Range = range,
				RangeType = rangeType,
			};
			var outline = await CalcIsolineAsync(request, token).ConfigureAwait(false);
			if (outline == null || toLatLon == null) {
				return outline;
			}
			return new PolyPolygonF(outline.Polygons.Select(_p => new PolygonF(toLatLon.Transform(_p.Points))));
		}

		/// <summary>
		/// Sends the request; the outline comes back in WGS84 (X = longitude, Y = latitude), null
		/// when the service found none.
		/// </summary>
		public async Task<PolyPolygonF> CalcIsolineAsync(IsolineRequest request, CancellationToken token)
		{
			var license = GetLicenseInfo();
			if (request.License == null) {
				request.License = license.LicenseId;
			}
			if (request.Provider == null) {
				request.Provider = license.ProviderName;
			}

			var response = await _client.PostIsolineAsync(request, token).ConfigureAwait(false);
			if (response?.Geometry?.Polygons == null || response.Geometry.Polygons.Count == 0) {
				return null;
			}

			var result = new PolyPolygonF();
			foreach (var polygon in response.Geometry.Polygons) {
				if (polygon?.Border?.Coordinates != null) {
					result.Add(ToPolygon(polygon.Border));
				}
				if (polygon?.Holes != null) {
					foreach (var hole in polygon.Holes.Where(_h => _h?.Coordinates != null)) {
						result.Add(ToPolygon(hole));
					}
				}
			}
			return result;
		}

		private static PolygonF ToPolygon(LineString ring)
		{
			return new PolygonF(ring.Coordinates.Select(_c => new PointF((float)_c.X, (float)_c.Y)).ToArray());
		}

		/// <summary>
		/// Largest range the service accepts for each range type.
		/// </summary>
		public class RangeLimits
		{
			public double MaxDistanceInMeters { get; set; }

			public double MaxTimeInSeconds { get; set; }
		}
	}
}
