/*
 * Internal contract with one bool-returning method, EnableRoutingSupport.
 */
namespace BriveVik.Maps.Analysis.Common.Services;

internal interface IsolinienanalyseRoutingSupport {
    bool EnableRoutingSupport();
}
