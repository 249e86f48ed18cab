using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Inherit has a fixed value of 999 so that it stays distinct from the ordinal modes. Do not
	/// change the values, because they may be stored.
	/// </summary>
	public enum ClipNoncartographicChildModesEx
	{
		NoClip,
		ShowOrHide,
		Clip,
		Inherit = 999,
		// Other names the callers use for the values above.
		VinB = ShowOrHide
	}
}
