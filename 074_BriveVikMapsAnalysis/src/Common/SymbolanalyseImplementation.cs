namespace BriveVik.Maps.Analysis.Common
{
	public class SymbolanalyseImplementation : GenericKlassifizierteAnalyseImplementation
	{
	}
}
