/*
 * Callback signature that receives a sender object and a newly created isoline worker.
 */
namespace BriveVik.Maps.Analysis.Common
{
   internal delegate void IsolineProviderWorkerHandler(object settings, IsolineProviderWorkerCreatedArgs e);
}
