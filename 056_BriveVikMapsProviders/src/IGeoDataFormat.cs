/*
 * Describes a geo data format by name, description, capabilities and file extensions. Three
 * factory methods each take their own argument object and create a physical map, a map browser or
 * a map creator for that format.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers.Creation;

namespace BriveVik.Maps.Providers
{
    public interface IGeoDataFormat
    {
        #region Interface IGeoDataFormat

        string Name { get; }

        string Description { get; }
		
        GeoFormatCapabilities GetCapabilities();

        string DefaultFileExtension { get; }
        IEnumerable<string> SupportedFileExtensions { get; }

        IPhysicalMap CreatePhysicalMap(PhysicalMapFromFormatCreationArgs args);

        IPhysicalMapBrowser CreateMapBrowser(MapBrowserCreationArgs args);

        IPhysicalMapCreator CreateMapCreator(MapCreatorCreationArgs args);

        #endregion
    }
}
