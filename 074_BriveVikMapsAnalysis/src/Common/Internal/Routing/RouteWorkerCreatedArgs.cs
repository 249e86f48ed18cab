/*
 * Holds one RoutingWorker, set by the constructor; its property has a private setter that nothing
 * else here uses.
 */
using BriveVik.Maps.Analysis.Common.Internal.Routing.Services;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing
{
    internal class RouteWorkerCreatedArgs
    {
        public RouteWorkerCreatedArgs(RoutingWorker routingWorker)
        {
            RoutingWorker = routingWorker;
        }

        public RoutingWorker RoutingWorker { get; private set; }
    }
}
