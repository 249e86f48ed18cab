/*
 * Draws outlines with a raster operation, so a shape drawn twice with Xor or NotXor leaves the
 * pixels as they were before.
 */
namespace BriveVik.Drawing
{
	public enum RopModes
	{
		Xor = 7,
		NotXor = 10,
		Default = 13
	}
	
	public interface IRopGraphics
	{
		void DrawEllipse(Pen pen, RopModes ropMode, int x, int y, int width, int height);
		void DrawLine(Pen pen, RopModes ropMode, int x1, int y1, int x2, int y2);
		void DrawLines(Pen pen, RopModes ropMode, Point[] points);
		void DrawRectangle(Pen pen, RopModes ropMode, int x, int y, int width, int height);		
	}
}
