using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Erweiterungsmethoden für <see cref="IVirtualChildProvidingLayer"/>
    /// </summary>
    public static class VirtualChildProvidingLayerExtensions
    {
        /// <summary>
        /// Enumeriert die im <paramref name="vcpl"/> vorhandenen virtuellen Childs.
        /// </summary>
        public static IEnumerable<IVirtualChild> EnumerateVChilds(
            this IVirtualChildProvidingLayer vcpl)
        {
            // Null entries are skipped, so callers never receive a null child, and Count may be
            // larger than the number of children yielded.
            for (int i = 0; i < vcpl.VChildCount; i++)
            {
                var child = vcpl.GetVChild(i);
                if (child == null) continue;
                yield return child;
            }
        }
    }

}
