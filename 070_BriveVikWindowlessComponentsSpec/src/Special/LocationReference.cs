/*
 * Chooses whether a location refers to the window or to the measurement target.
 */
namespace BriveVik.WindowlessComponents.Special.Special
{
	public enum LocationReference
	{
		Window,
		MeasurementTarget
	}
}
