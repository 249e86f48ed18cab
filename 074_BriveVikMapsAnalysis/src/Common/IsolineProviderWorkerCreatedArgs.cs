/*
 * Event data that hands an IsolineProviderWorker to an IsolineProviderWorkerHandler. The worker is
 * set once in the constructor and is read-only afterwards.
 */
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
   internal class IsolineProviderWorkerCreatedArgs
   {
      public IsolineProviderWorkerCreatedArgs(IsolineProviderWorker isolineProviderWorker)
      {
         this.IsolineProviderWorker = isolineProviderWorker;
      }

      public IsolineProviderWorker IsolineProviderWorker { get; private set; }
   }
}
