namespace BriveVik.Maps.Analysis
{
	public class MapBasedAnalysisTable
	{
	}
}
