/*
 * Keeps one pool of opened OGR datasets, marked thread-bound, that reads each dataset's physical
 * spatial reference from an associated WKT property and registers a final cleanup with the
 * providers' shared cleanup list.
 */
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Pool of the opened OGR datasets.
	/// </summary>
	public class DatasetPool : MapPool<Dataset>
	{
		public static SpatialReference? InvariantSpatialReference { get; private set; } = null;

		public static DatasetPool Instance { get; private set; } = new DatasetPool();

		private DatasetPool()
		{
			Providers.AssemblyGlobalProperties.CleanupList.Add(FinalCleanup);
		}

		protected override bool ThreadBound => true;

		protected override SpatialReference GetPhysicalProjectionSettings(Dataset geo)
		{
			string? physicalWkt = DatasetExtensions.GetAssociatedProperty(geo, "PhysicalSpatialReference", null);
			if (physicalWkt == null)
				return null;

			return SpatialReference.FromWktString(physicalWkt);
		}

		/// <summary>
		/// Clears the layer pool first, then disposes only the datasets of active entries, and
		/// finally empties the map list.
		/// </summary>
		private void FinalCleanup()
		{
			LayerPool.Instance.FinalCleanup();

			foreach (var loadedMap in LoadedMaps)
			{
				if (loadedMap.IsActive)
					loadedMap.Geographie?.Dispose();
			}

			LoadedMaps.Clear();
		}
	}
}
