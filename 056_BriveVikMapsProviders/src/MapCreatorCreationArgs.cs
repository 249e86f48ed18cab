/*
 * An immutable holder for the service provider passed when a map creator is created; it carries
 * nothing else.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Providers
{
    public class MapCreatorCreationArgs
    {
        public MapCreatorCreationArgs(System.IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public System.IServiceProvider ServiceProvider { get; }
    }
}
