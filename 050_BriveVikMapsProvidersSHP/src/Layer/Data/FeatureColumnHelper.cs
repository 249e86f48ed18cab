/*
 * Applies a column initializer to each column of a collection and does nothing when either
 * argument is null.
 */
#nullable enable

using System.Data;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
	internal static class FeatureColumnHelper
	{
		public static void InitializeColumns(DataColumnCollection? dcc, IFeatureColumnInitializer? featureColumnInitializer)
		{
			if (dcc == null || featureColumnInitializer == null)
				return;
			foreach (DataColumn dc in dcc)
			{
				featureColumnInitializer.InitializeColumn(dc);
			}
		}
	}
}
