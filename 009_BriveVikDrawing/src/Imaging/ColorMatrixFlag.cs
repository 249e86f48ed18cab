/*
 * Whether a color matrix skips gray pixels or treats them with an alternate matrix.
 */
namespace BriveVik.Drawing.Imaging
{
	public enum ColorMatrixFlag
	{
		Default,
		SkipGrays,
		AltGrays
	}
}
