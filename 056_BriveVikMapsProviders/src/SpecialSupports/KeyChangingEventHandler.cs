/*
 * Event delegate that passes KeyChangingEventArgs along with its sender.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public delegate void KeyChangingEventHandler(object sender, KeyChangingEventArgs e);
}
