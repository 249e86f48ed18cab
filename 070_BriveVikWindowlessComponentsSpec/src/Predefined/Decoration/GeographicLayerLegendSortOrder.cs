/*
 * Lists the two sort orders a geographic layer legend can use.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
	public enum GeographicLayerLegendSortOrder
	{
		SortDefault = 0
		, SortAreabordersFirst = 1
	}
}
