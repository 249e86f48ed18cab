/*
 * Two settable group-by column names for a map-based relational analysis.
 */
namespace BriveVik.Maps.Analysis.Mapbased
{
	public interface IRelationalMapbasedAnalysis
	{
		string GroupByColumnName { get; set; }
		string GroupByColumnName2 { get; set; }
	}
}
