/*
 * Contract for objects that can hand out an OgrBasePhysicalMap.
 */
namespace BriveVik.Maps.Providers.SHP.Physical.Internal
{
	public interface IOgrBasePhysicalMapProvider
	{
		OgrBasePhysicalMap GetOgrBasePhysicalMap();
	}
}
