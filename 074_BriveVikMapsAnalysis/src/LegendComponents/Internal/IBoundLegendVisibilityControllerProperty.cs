namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public interface IBoundLegendVisibilityControllerProperty
	{
	}
}
