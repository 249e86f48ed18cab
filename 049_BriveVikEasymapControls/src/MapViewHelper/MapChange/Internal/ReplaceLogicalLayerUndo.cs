/*
 * Records that a layer's logical layer was swapped, so the swap can be undone and redone through
 * Helper.ReplaceLogicalLayerCore.
 */
using BriveVik.Undo;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    internal class ReplaceLogicalLayerUndo : IUndo
    {
        /// <summary>
        /// The old logical layer is read from the layer at construction time, so this must be
        /// created before the replacement is applied. If the layer's structure is not an
        /// ILogicalLayer, OldLogicalLayer is null and undo and redo do nothing.
        /// </summary>
        public ReplaceLogicalLayerUndo(IGeographicStructureBased layer, ILogicalLayer newLogicalLayer)
        {
            this.Layer = layer;
            this.OldLogicalLayer = this.Layer?.GetGeographicStructure() as ILogicalLayer;
            this.NewLogicalLayer = newLogicalLayer;
        }

        public IGeographicStructureBased Layer { get; private set; }
        public ILogicalLayer OldLogicalLayer { get; private set; }
        public ILogicalLayer NewLogicalLayer { get; private set; }

        public void DoUndo()
        {
            if (this.Layer == null || this.OldLogicalLayer == null)
            {
                return;
            }

            Helper.ReplaceLogicalLayerCore(this.Layer, this.OldLogicalLayer);
        }

        public void DoRedo()
        {
            if (this.Layer == null || this.OldLogicalLayer == null)
            {
                return;
            }

            Helper.ReplaceLogicalLayerCore(this.Layer, this.NewLogicalLayer);
        }

        /// <summary>
        /// After disposal both DoUndo and DoRedo return without acting, because Layer is null.
        /// </summary>
        public void Dispose()
        {
            this.Layer = null;
            this.OldLogicalLayer = null;
            this.NewLogicalLayer = null;
        }
    }
}
