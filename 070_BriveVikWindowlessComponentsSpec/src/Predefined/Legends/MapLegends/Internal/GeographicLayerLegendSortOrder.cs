namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal
{
	/// <summary>
	/// A description value.
	/// Describes the sort order of the legend entries.
	/// </summary>
	public enum GeographicLayerLegendSortOrder
	{
		SortDefault,
		SortAreabordersFirst
	}
}
