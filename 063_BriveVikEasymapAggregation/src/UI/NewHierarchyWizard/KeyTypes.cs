/*
 * Internal two-value enum with Hierarchical as 0, which is the default, and NonHierarchical as 1.
 */
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	internal enum KeyTypes
	{
		Hierarchical = 0,
		NonHierarchical = 1
	}
}
