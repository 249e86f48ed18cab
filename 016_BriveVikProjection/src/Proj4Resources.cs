using BriveVik.Projection.Internal;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection
{
    /// <summary>
    /// Proj4 Cleanup (independent of projections availability).
    /// </summary>
    public static class Proj4Resources
	{
        /// <summary>
        /// Proj.4 kann lib-weit Resourcen bereitstellen, die aber auch wieder freigegeben
        /// werden müssen. 
        /// </summary>
        public static void Cleanup()
        {
            // erst projections (davon hängen die übrigen ab?)
            ProjectionCache.Instance.CleanUp(); // disposes projections
            // Cached projections are disposed first, before proj_cleanup releases the library-wide
            // engine resources.
            ProjApiDefs.proj_cleanup();
        }
	}
}
