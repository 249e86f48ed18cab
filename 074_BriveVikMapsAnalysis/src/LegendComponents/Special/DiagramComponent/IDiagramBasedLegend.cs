namespace BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent
{
	/// <summary>
	/// This interface allows for auto-configuration of the referenced analysis on a diagram when added to the legend.
	/// </summary>
	public interface IDiagramBasedLegend
	{
		/// <summary>
		/// The diagram whose analysis is configured automatically when it is added to the legend.
		/// </summary>
		BaseDiagramComponent Diagram{get;}
	}
}
