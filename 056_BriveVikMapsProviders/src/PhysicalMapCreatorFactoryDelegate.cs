/*
 * Factory delegate that creates a physical map creator from creation arguments.
 */
using BriveVik.Maps.Providers.Creation;

namespace BriveVik.Maps.Providers
{
    public delegate IPhysicalMapCreator PhysicalMapCreatorFactoryDelegate(MapCreatorCreationArgs args);
}
