/*
 * Result slot for one route request: the calculated polyline, its duration, distance and the
 * spatial reference of the geometry, filled in by the routing worker after a successful
 * calculation.
 */
using System.Diagnostics;

using BriveVik.Geometry;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing.Services
{
	[DebuggerDisplay("ID={ID}, State={State}, Type={GetType()}")]
	internal class RouteSettings : BasicSettings<RouteRequest>
	{
		public RouteSettings()
		{}

		public PolyPolylineF Route { get; set; }
		public double Duration { get; set; }
		public double Distance { get; set; }
		public SpatialReference SpatialReference { get; set; }
	}
}
