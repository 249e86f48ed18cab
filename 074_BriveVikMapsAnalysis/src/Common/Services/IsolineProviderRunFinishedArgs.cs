/*
 * Event data that tells whether items remain after an isoline provider run has finished.
 */
using System;

namespace BriveVik.Maps.Analysis.Common.Services
{
   internal  class IsolineProviderRunFinishedArgs : EventArgs
   {
      public IsolineProviderRunFinishedArgs(bool hasRemainingItems)
      {
         this.HasRemainingItems = hasRemainingItems;
      }

      public bool HasRemainingItems { get; private set; }
   }
}
