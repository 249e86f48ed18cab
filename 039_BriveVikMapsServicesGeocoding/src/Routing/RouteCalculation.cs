using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.Drawing;
using BriveVik.GeocoderService.Clients.Routing;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;

namespace BriveVik.Maps.Services
{
	/// <summary>
	/// Route calculation through the routing part of the geocoder service (see RouteClient).
	/// Routes come back in WGS84 (X = longitude, Y = latitude).
	/// </summary>
	public class RouteCalculation
	{
		private static readonly Lazy<RouteCalculation> s_instance = new Lazy<RouteCalculation>(() => new RouteCalculation());

		private readonly RouteClient _client;

		private RouteCalculation()
		{
			_client = RouteClient.Create();
		}

		public static RouteCalculation Instance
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

		private Maps.Services.LicenseInitializer GetLicenseInfo()
		{
			return LicenseInitializer?.Invoke() ?? new Maps.Services.LicenseInitializer();
		}

		/// <summary>
		/// The transport mode / range type pairs the service offers.
		/// </summary>
		public async Task<IEnumerable<SupportedTransportation>> GetAllowedCombinationsAsync(CancellationToken token = default(CancellationToken))
		{
			var license = GetLicenseInfo();
			var response = await _client.GetSupportedTransportationsAsync(license.LicenseId, license.ProviderName, token).ConfigureAwait(false);
			if (response?.SupportedTransportations == null) {
				return Enumerable.Empty<SupportedTransportation>();
			}
			return response.SupportedTransportations
				.Select(_item => new SupportedTransportation { TransportMode = _item.TransportMode, RangeType = _item.RangeType })
				.ToList();
		}

		/// <summary>
		/// Route along the given points (first = start, last = end, between = waypoints), which are
		/// in the coordinates of <paramref name="spatialReference"/>. With fewer than two points (the
		/// route tool after its first click) there is no route yet: the result is null.
		/// </summary>
		public Task<RouteResults> CalcRouteAsync(IEnumerable<PointF> points, SpatialReference spatialReference, RangeTypes rangeType, string transportMode, bool alternativeRoutes, CancellationToken token)
		{
			var pts = points.ToArray();
			if (pts.Length < 2) {
				return Task.FromResult<RouteResults>(null);
			}

			if (spatialReference != null && !spatialReference.Equals(SpatialReference.LatLonWGS84)) {
				Projection.Projection toLatLon = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, spatialReference);
				pts = toLatLon.Retransform(pts);
			}

			var request = new RouteRequest {
				Details = RouteDetails.Geometry,
				Start = ToCoordinate(pts[0]),
				End = ToCoordinate(pts[pts.Length - 1]),
				Waypoints = pts.Skip(1).Take(pts.Length - 2).Select(ToCoordinate).ToArray(),
				Profile = new Profile { RangeType = rangeType, TransportMode = transportMode },
			};
			return CalcRouteAsync(request, token);
		}

		/// <summary>
		/// Sends the request; licence and provider are filled in when the request has none.
		/// </summary>
		public async Task<RouteResults> CalcRouteAsync(RouteRequest request, CancellationToken token)
		{
			var license = GetLicenseInfo();
			if (request.License == null) {
				request.License = license.LicenseId;
			}
			if (request.Provider == null) {
				request.Provider = license.ProviderName;
			}

			var response = await _client.PostRouteAsync(request, token).ConfigureAwait(false);
			if (response == null) {
				return null;
			}
			if (response.Status == RouteResponseStates.Error) {
				throw new InvalidOperationException("Route calculation failed (" + response.ID + ").");
			}

			return new RouteResults {
				Routes = (response.Routes ?? new List<RouteResponseItem>())
					.Select(_r => new Route { Duration = _r.Duration, Distance = _r.Distance, Geometry = ToPolyPolyline(_r.Geometry) })
					.ToList()
			};
		}

		private static Coordinate ToCoordinate(PointF pt)
		{
			return new Coordinate { X = pt.X, Y = pt.Y };
		}

		private static PolyPolylineF ToPolyPolyline(MultiLineString geometry)
		{
			if (geometry?.LineStrings == null || geometry.LineStrings.Count == 0) {
				return null;
			}

			var lines = geometry.LineStrings.Where(_l => _l?.Coordinates != null && _l.Coordinates.Count > 0).ToList();
			var points = lines.SelectMany(_l => _l.Coordinates).Select(_c => new PointF((float)_c.X, (float)_c.Y)).ToArray();
			var counts = lines.Select(_l => _l.Coordinates.Count).ToArray();
			return new PolyPolylineF(points, counts);
		}

		/// <summary>Result of a route calculation.</summary>
		public class RouteResults
		{
			public List<Route> Routes { get; set; } = new List<Route>();
		}

		/// <summary>One calculated route; Duration in seconds, Distance in metres, Geometry in WGS84.</summary>
		public class Route
		{
			public double Duration { get; set; }

			public double Distance { get; set; }

			public PolyPolylineF Geometry { get; set; }
		}
	}
}
