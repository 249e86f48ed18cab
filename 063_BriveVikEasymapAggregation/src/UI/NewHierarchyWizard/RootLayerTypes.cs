/*
 * Internal enum of two root kinds; LogicalLayer is listed first, so it is the default value 0.
 */
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	internal enum RootLayerTypes
	{
		LogicalLayer,
		LatLonTable
	}
}
