/*
 * Event data carrying isoline results keyed by string. The dictionary passed to the constructor is
 * exposed as it is, without being copied here.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Common.Services
{
   internal  class IsolineProvidereResultsAvailableArgs : EventArgs
   {
      public IsolineProvidereResultsAvailableArgs(IDictionary<string, IsolineSettings> results)
      {
         AvailableItems = results;
      }

      public IDictionary<string, IsolineSettings> AvailableItems { get; private set; }
   }
}
