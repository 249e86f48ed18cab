/*
 * Replaces a logical layer. IsSupported and ReplaceLogicalLayer take the same
 * LogicalLayerReplaceOperationArgs type.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands
{
    /// <summary>
    /// Ersetzt einen logischen Layer.
    /// </summary>
    public interface ILogicalLayerReplaceOperation
    {
        bool IsSupported(LogicalLayerReplaceOperationArgs e);

        void ReplaceLogicalLayer(LogicalLayerReplaceOperationArgs e);
    }
}
