namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
	public interface IClassifiedAnalysisLegend
	{
	}
}
