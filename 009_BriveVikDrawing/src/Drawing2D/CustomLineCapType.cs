/*
 * Internal tag telling a default custom line cap from an adjustable arrow cap.
 */
namespace BriveVik.Drawing.Drawing2D
{
	internal enum CustomLineCapType
	{
		Default = 0,
	    AdjustableArrowCap = 1
	}
}
