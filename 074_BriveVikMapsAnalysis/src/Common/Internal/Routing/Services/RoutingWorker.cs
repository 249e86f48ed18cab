/*
 * Background worker that calculates one route for each settings item and stores the first returned
 * route on that item.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Services;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing.Services
{
	internal class RoutingWorker : BasicWorker<RouteRequest>
	{
		protected override string InternalGetActionText()
		{
			return GraphanalyseImplementation_Resources.Routenberechnung;
		}
		/// <summary>
		/// A missing item or request returns without touching State, and so does a cancellation
		/// noticed after the await. An empty result marks Error. Any exception marks Error and is
		/// rethrown to the caller.
		/// </summary>
		protected override async Task CalcJobAsync(BasicSettings<RouteRequest> item, CancellationToken token)
		{
			if (item == null)
				return;

			var ri = item.Settings;
			if (ri == null)
				return;
			try
			{
				RouteCalculation.RouteResults rd = await RouteCalculation.Instance.CalcRouteAsync(ri, token);
				if (token.IsCancellationRequested)
					return;

				if (rd == null || rd.Routes == null || rd.Routes.Any() == false)
				{
					item.State = CalculationState.Error;
					return;
				}

				item.State = CalculationState.Finished;

				if (item is RouteSettings r)
				{
					// Only the first route is kept, and its geometry is tagged as WGS84
					// latitude/longitude.
					RouteCalculation.Route r2 = rd.Routes.First();
					r.Route = r2.Geometry;
					r.SpatialReference = SpatialReference.LatLonWGS84;
					r.Duration = r2.Duration;
					r.Distance = r2.Distance;
				}
				else
					BriveVik.Common.Logging.TraceHelper.Assert("item sollte vom Typ IsolineSettings sein.");
			}
			catch
			{
				item.State = CalculationState.Error;
				throw;
			}
		}

		protected override string ProgressText
		{
			get { return GraphanalyseImplementation_Resources.Routenberechnung2; }
		}
	}
}
