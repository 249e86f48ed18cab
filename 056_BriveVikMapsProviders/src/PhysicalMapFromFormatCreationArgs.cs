/*
 * Passed by PhysicalMapFactory.Create to IGeoDataFormat.CreatePhysicalMap; it carries only the
 * caller's service provider.
 */
namespace BriveVik.Maps.Providers
{
    public class PhysicalMapFromFormatCreationArgs
    {
        public PhysicalMapFromFormatCreationArgs(System.IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        public System.IServiceProvider ServiceProvider { get; }
    }
}
