/*
 * Office gradient styles as COM values. Counting up from msoGradientHorizontal = 1,
 * msoGradientFromCenter is 7, and Mixed is -2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoGradientStyle")]
	public enum MsoGradientStyle
	{
		msoGradientMixed = -2,
		msoGradientHorizontal = 1,
		msoGradientVertical,
		msoGradientDiagonalUp,
		msoGradientDiagonalDown,
		msoGradientFromCorner,
		msoGradientFromTitle,
		msoGradientFromCenter
	}
}
