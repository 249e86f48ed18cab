/*
 * Handler signature for events carrying AutoEnterModalModeEventArgs.
 */
namespace BriveVik.Easymap.Controls.PropertyView.Internal
{
    public delegate void AutoEnterModalModeEventHandler(object sender, AutoEnterModalModeEventArgs e);
}
