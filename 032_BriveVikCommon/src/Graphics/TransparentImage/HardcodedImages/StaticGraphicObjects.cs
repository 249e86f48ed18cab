/*
 * Holds one shared zero-width black pen, used as the fallback for null pens.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	internal static class StaticGraphicObjects
	{
		public static Pen pnBlackThin = new Pen(Color.Black, 0);
	}
}
