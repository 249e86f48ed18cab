namespace BriveVik.Maps.Analysis.Common
{
	public class HeatmapanalyseImplementation : GenericKlassifizierteAnalyseImplementation
	{
	}
}
