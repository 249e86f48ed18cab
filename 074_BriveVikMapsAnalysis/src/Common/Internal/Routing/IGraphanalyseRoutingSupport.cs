/*
 * Internal contract with one bool-returning method, EnableRoutingSupport.
 */
namespace BriveVik.Maps.Analysis.Common.Internal.Routing;

internal interface IGraphanalyseRoutingSupport {
    bool EnableRoutingSupport();
}
