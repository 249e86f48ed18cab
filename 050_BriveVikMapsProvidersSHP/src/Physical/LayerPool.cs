/*
 * Keeps one shared pool of OGR layers on top of the generic map pool, reporting itself as
 * thread-bound and reading each layer's projection from its physical projection settings.
 * FinalCleanup disposes the geography of every active loaded map, then empties the pool.
 */
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
namespace BriveVik.Maps.Providers.SHP.Physical
{
    using Layer = BriveVik.OGRWrapper.Layer;

    public class LayerPool : MapPool<Layer>
    {
        public static LayerPool Instance { get; private set; } = new LayerPool();
        private LayerPool() : base() { }
        protected override bool ThreadBound => true;
        protected override SpatialReference GetPhysicalProjectionSettings(Layer layer)
        {
            return (SpatialReference)layer.PhysicalProjectionSettings;
        }
        internal void FinalCleanup()
        {
            foreach (var map in LoadedMaps)
            {
                if (map.IsActive)
                {
                    map.Geographie?.Dispose();
                }
            }
            LoadedMaps.Clear();
        }
        /// <summary>
        /// Joins file and layer with '#', so "roads.gpkg" and "streets" give "roads.gpkg#streets";
        /// distinct layers of one file get distinct keys.
        /// </summary>
        public static string GetCombinedPseudoFileName(string filename, string layername)
        {
            return filename + "#" + layername;
        }
    }
}
