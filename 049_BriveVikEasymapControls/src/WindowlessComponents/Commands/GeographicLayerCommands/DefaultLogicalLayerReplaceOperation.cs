using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal;
using BriveVik.Maps.Providers.Comparison;
using BriveVik.Projection;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands
{
    /// <summary>
    /// Standard-Austausch des logischen Layers: setzt die neue Quelle am Layer, wenn sie vom selben
    /// Basistyp ist und dieselbe Projektion hat. Der Austausch wird im UndoManager des Kommandos
    /// vermerkt.
    /// </summary>
    public class DefaultLogicalLayerReplaceOperation : ILogicalLayerReplaceOperation
    {
        public virtual bool IsSupported(LogicalLayerReplaceOperationArgs e)
        {
            var oldLayer = e.Layer?.LogicalLayer;
            if (oldLayer == null || e.NewLogicalLayer == null)
            {
                return false;
            }

            // Helper.ReplaceLogicalLayerCore expects the same base type and the same projection.
            return LogicalLayerBaseTypeEqualityComparer.Instance.Equals(oldLayer, e.NewLogicalLayer)
                && ProjectionComparer.Instance.Equals(oldLayer.ProjectionSettings, e.NewLogicalLayer.ProjectionSettings);
        }

        public virtual void ReplaceLogicalLayer(LogicalLayerReplaceOperationArgs e)
        {
            // The undo captures the old logical layer, so it is created before the swap.
            e.Command?.UndoManager?.AddUndoDirect(new ReplaceLogicalLayerUndo(e.Layer, e.NewLogicalLayer));
            MapViewHelper.MapChange.Internal.Helper.ReplaceLogicalLayerCore(e.Layer, e.NewLogicalLayer);
        }
    }
}
