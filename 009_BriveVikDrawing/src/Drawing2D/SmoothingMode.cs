/*
 * Edge smoothing choices; Invalid is -1, None is 3 and AntiAlias is 4.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum SmoothingMode
	{
		Invalid = -1,
		Default = 0,
		HighSpeed = 1,
		HighQuality = 2,
		None = 3,
		AntiAlias = 4
	}
}
