/*
 * Three paint modes, default, interrupted or continued, with implicit values 0 to 2.
 */
namespace BriveVik.WindowlessComponents
{
	public enum InterruptedPaintModes
	{
		Default,
		Interrupted,
		Continued,
	}
}
