/*
 * Kinds of fill a pen strokes with, from solid color to gradients.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum PenType
	{
		SolidColor,
		HatchFill,
		TextureFill,
		PathGradient,
		LinearGradient,	
	}
}
