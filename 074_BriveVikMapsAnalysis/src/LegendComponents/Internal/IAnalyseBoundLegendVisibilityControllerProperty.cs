namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	/// <summary>
	/// Gibt an, dass ein Element eine Analysesbedingte Sichtbarkeitssteuerung besitzt.
	/// </summary>
	public interface IAnalyseBoundLegendVisibilityControllerProperty
	{
		/// <summary>
		/// Gibt das Element zur analysebedingten Sichtbarkeitssteuerung.
		/// </summary>
		AnalyseBoundLegendVisibilityController AnalyseBoundLegendVisibilityController {get;}
	}
}
