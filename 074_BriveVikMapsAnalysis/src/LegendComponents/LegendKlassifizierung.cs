namespace BriveVik.Maps.Analysis.LegendComponents
{
	public class LegendKlassifizierung : BaseLegendComponent
	{
	}
}
