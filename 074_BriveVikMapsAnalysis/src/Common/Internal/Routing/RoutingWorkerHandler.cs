
/*
 * Internal handler signature taking a settings object and RouteWorkerCreatedArgs.
 */
namespace BriveVik.Maps.Analysis.Common.Internal.Routing;

internal delegate void RoutingWorkerHandler(object settings, RouteWorkerCreatedArgs e);
