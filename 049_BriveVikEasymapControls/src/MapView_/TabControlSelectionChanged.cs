/*
 * Handler signature for status change events, which carry StatusChangedEventArgs.
 */
using BriveVik.Easymap.Controls.Controls;

namespace BriveVik.Easymap.Controls.MapView_
{
    public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);
}
