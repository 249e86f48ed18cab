/*
 * A geographic layer factory that allows insertion only into a Paper container and rejects every
 * other kind of container.
 */
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Maps.VectorTiles;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.Factories
{
	public class GeographicMapFactory : GeographicLayerFactory
	{
		public override bool CanInsertInto(WindowlessContainer ce)
		{
			return ce is WindowlessComponents.Special.Predefined.Paper;
		}
	}
}
