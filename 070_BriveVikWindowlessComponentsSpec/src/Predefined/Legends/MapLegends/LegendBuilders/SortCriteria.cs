/*
 * Selects whether the map legend builders order by key or by name.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders
{
	public enum SortCriteria
	{
		SortByKey,
		SortByName
	}
}
