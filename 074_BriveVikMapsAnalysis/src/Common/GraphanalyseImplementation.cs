namespace BriveVik.Maps.Analysis.Common
{
	public class GraphanalyseImplementation : GenericKlassifizierteAnalyseImplementation
	{
	}
}
