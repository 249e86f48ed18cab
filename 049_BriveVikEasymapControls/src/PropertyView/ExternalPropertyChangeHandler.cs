/*
 * Handler signature for events that report an external property change.
 */
namespace BriveVik.Easymap.Controls.PropertyView
{
    public delegate void ExternalPropertyChangeHandler(object sender, ExternalPropertyChangeArgs e);
}
