/*
 * Two-level quality setting, low or high, used by internal raster code.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal
{
	public enum Quality
	{
		Low,
		High
	}
}
