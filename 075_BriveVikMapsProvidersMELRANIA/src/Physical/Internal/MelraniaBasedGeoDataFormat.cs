/*
 * Declares a geodata format that passes its name, description and map factory to the generic base
 * and by default claims the read and browse-context capabilities.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	public class MelraniaBasedGeoDataFormat : GenericGeoDataFormat
	{
		public MelraniaBasedGeoDataFormat(
			string name,
			string description,
			PhysicalMapCreatorDelegate physicalMapFactory,
			GeoFormatCapabilities capabilities = (GeoFormatCapabilities.CanRead | GeoFormatCapabilities.HasBrowseContext))
			: base(name, description, physicalMapFactory, capabilities)
		{
		}
	}
}
