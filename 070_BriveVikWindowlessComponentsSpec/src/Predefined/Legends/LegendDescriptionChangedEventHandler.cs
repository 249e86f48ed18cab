/*
 * Delegate type for handlers of a legend-description-changed event.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public delegate void LegendDescriptionChangedEventHandler(object sender, LegendDescriptionChangedArgs e);
}
