/*
 * Lets a legend expose, read-only, the Analysis it is based on.
 */
namespace BriveVik.Maps.Analysis.LegendComponents
{
	public interface IAnalysisBasedLegend
	{
		Analysis Analyse
		{
			get;
		}
	}
}
