/*
 * Factory delegate that builds a map browser from creation arguments.
 */
namespace BriveVik.Maps.Providers
{
    public delegate IPhysicalMapBrowser MapBrowserCreatorDelegate(MapBrowserCreationArgs args);
}
