/*
 * Extension methods that treat a logical layer as context-dependent only when it also implements
 * ICompoundContextDependent, and that read its nearby layers through that interface.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers
{
    public static class CompoundContextExtensions
    {
        public static bool CanGetLayersNearby(this ILogicalLayer logicalLayer)
        {
            return logicalLayer as ICompoundContextDependent != null;
        }


        /// <summary>
        /// Gets the layers nearby.
        /// </summary>
        /// <param name="logicalLayer">The logical layer.</param>
        public static IEnumerable<ILogicalLayer> GetLayersNearby(this ILogicalLayer logicalLayer)
        {
            var cx = logicalLayer as ICompoundContextDependent;

            if (cx != null)
                return cx.LayersNearby;

            // Layers without the interface, and a null layer, give an empty sequence instead of
            // null.
            return Enumerable.Empty<ILogicalLayer>();
        }
    }
}
