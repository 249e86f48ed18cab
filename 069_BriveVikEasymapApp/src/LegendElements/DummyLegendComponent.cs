using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.App.LegendElements
{
	/// <summary>
	/// Element type of the legend factories whose real legend type is chosen when the legend is
	/// made (from the analysis it shows); it is never created itself.
	/// </summary>
	public class DummyLegendComponent : BaseLegendComponent
	{
	}
}
