/*
 * Holds the inputs of one integer-coordinate image draw: destination points, source area and unit,
 * attributes, and an abort callback with its data.
 */
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
	public class DrawImageArgs
	{
        public Point[] DestinationPoints { get; set; }

        public Rectangle SourceRect { get; set; }

        public GraphicsUnit SourceUnit { get; set; }

        public ImageAttributes ImageAttributes { get; set; }

        public DrawImageAbort Callback { get; set; }

        public int CallbackData { get; set; }
    }
}
