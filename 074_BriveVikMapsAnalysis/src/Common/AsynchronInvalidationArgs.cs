/*
 * Carries the geographic zones to invalidate to an AsynchronInvalidationHandler callback. The
 * sequence is stored as given and can't be replaced afterwards.
 */
using BriveVik.Maps.Providers;
using System.Collections.Generic;


namespace BriveVik.Maps.Analysis.Common
{
   public class AsynchronInvalidationArgs 
   {
      public AsynchronInvalidationArgs(IEnumerable<IGeoBounds> invalidationZones)
      {
         InvalidationZones = invalidationZones;

      }

      public IEnumerable<IGeoBounds> InvalidationZones { get; private set; }
   }
}
