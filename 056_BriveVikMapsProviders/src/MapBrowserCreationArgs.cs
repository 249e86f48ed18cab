/*
 * Holds a service provider, set once in the constructor, for creating a map browser.
 */
namespace BriveVik.Maps.Providers
{
    public class MapBrowserCreationArgs
    {
        public MapBrowserCreationArgs(System.IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public System.IServiceProvider ServiceProvider { get; }
    }
}
