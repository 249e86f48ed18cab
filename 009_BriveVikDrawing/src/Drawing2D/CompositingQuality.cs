/*
 * Compositing quality levels, where Invalid is -1, below Default at zero.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum CompositingQuality
	{
		Invalid = -1,
		Default = 0,
		HighSpeed = 1,
		HighQuality = 2,
		GammaCorrected = 3,
		AssumeLinear = 4
	}
}
