/*
 * Holds process-wide provider settings: a registry-backed graphics optimization switch that falls
 * back to the application setting, and a replaceable feature set.
 */
using BriveVik.Common.Registry;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP
{
	public static class AssemblyGlobalProperties
	{
		/// <summary>
		/// Umstellen des Features GraphicsOptimization
		/// </summary>
		public static BoolRegistrySwitch UseGraphicsOptimizationSwitch = new BoolRegistrySwitch(@"Settings", "UseGraphicsOptimization",
			Settings.Default.UseGraphicsOptimization, Registry.Default);

		/// <summary>
		/// Starts as FeatureSet.Default; any assignment through the property affects every later
		/// reader.
		/// </summary>
		private static FeatureSet featureSet = FeatureSet.Default;
		public static FeatureSet FeatureSet { get { return featureSet; } set { featureSet = value; } }
	}

}
