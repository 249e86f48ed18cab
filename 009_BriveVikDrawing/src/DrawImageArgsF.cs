/*
 * Float-coordinate counterpart of the image draw argument holder, carrying destination points,
 * source area and unit, attributes and an abort callback.
 */
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
	public class DrawImageArgsF
	{
        public PointF[] DestinationPoints { get; set; }

        public RectangleF SourceRect { get; set; }

        public GraphicsUnit SourceUnit { get; set; }

        public ImageAttributes ImageAttributes { get; set; }

        public DrawImageAbort Callback { get; set; }

        public int CallbackData { get; set; }
    }
}
