/*
 * Factory delegate that creates a physical map from format creation arguments.
 */
namespace BriveVik.Maps.Providers
{
    public delegate IPhysicalMap PhysicalMapCreatorDelegate(PhysicalMapFromFormatCreationArgs args);
}
