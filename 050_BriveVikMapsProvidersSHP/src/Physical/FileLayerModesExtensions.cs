/*
 * Converts between the two enums that describe how files map to layers; SingleLayer maps to
 * SingleLayer, and every other value, in either direction, becomes MultiLayers.
 */
using BriveVik.Maps.Providers.Creation;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	public static class FileLayerModesExtensions
	{
		public static FileLayerModes ToFileLayerMode(this FileToLayerRelations fileToLayerRelations)
		{
			if (fileToLayerRelations == FileToLayerRelations.SingleLayer)
				return FileLayerModes.SingleLayer;

			return FileLayerModes.MultiLayers;
		}

		public static FileToLayerRelations ToFileToLayerRelation(this FileLayerModes fileLayerMode)
		{
			if (fileLayerMode == FileLayerModes.SingleLayer)
				return FileToLayerRelations.SingleLayer;

			return FileToLayerRelations.MultiLayers;
		}
	}
}
