namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	/// <summary>
	/// Gibt den Sichtbarkeits-Controller einer an eine Analyse gebundenen Legende heraus.
	/// </summary>
	public interface IBoundLegendVisibilityControllerProperty
	{
		BoundLegendVisibilityController GetBoundLegendVisibilityController();
	}
}
