/*
 * Office orientation values: Mixed is -2, Horizontal is 1, and Vertical implicitly follows as 2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoOrientation")]
	public enum MsoOrientation
	{
		msoOrientationMixed = -2,
		msoOrientationHorizontal = 1,
		msoOrientationVertical
	}
}
