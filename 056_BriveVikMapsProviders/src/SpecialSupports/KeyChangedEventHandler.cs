/*
 * Event delegate that passes KeyChangedEventArgs along with its sender.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public delegate void KeyChangedEventHandler(object sender, KeyChangedEventArgs e);
}
