using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	public enum ColumnUsages
	{
		Generic = 0,
		/// <summary>
		/// Lets an editor request only the columns suitable for grouping.
		/// </summary>
		GroupByColumn = 1,
		/// <summary>
		/// The column that links the records to the geography, the one the analysis groups by.
		/// </summary>
		AsDataColumn = GroupByColumn,
	}
}
