/*
 * Anchor points for Office scaling, implicitly numbered 0 for top left through 2 for bottom right.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoScaleFrom")]
	public enum MsoScaleFrom
	{
		msoScaleFromTopLeft,
		msoScaleFromMiddle,
		msoScaleFromBottomRight
	}
}
