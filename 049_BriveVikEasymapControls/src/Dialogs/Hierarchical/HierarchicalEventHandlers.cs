/*
 * Declares the handler signatures for item-selection queries and layer display events.
 */
namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    public delegate void ShouldSelectItemEventHandler(object sender, ShouldSelectItemEventArgs e);

    public delegate void ShowLayerEventHandler(object sender, ShowLayerEventArgs e);
}
