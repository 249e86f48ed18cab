using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// Where and how a legend entry draws its sample: the graphics, the sample rectangle, the
	/// sample shape chosen in the legend and the border pen.
	/// </summary>
	public class DrawSampleArgs
	{
		public DrawSampleArgs(IGraphics graphics, RectangleF bounds, SampleValueStyle sampleValueStyle, Pen borderStyle)
		{
			Graphics = graphics;
			Bounds = bounds;
			SampleValueStyle = sampleValueStyle;
			BorderStyle = borderStyle;
		}

		public IGraphics Graphics { get; private set; }

		public RectangleF Bounds { get; private set; }

		public SampleValueStyle SampleValueStyle { get; private set; }

		public Pen BorderStyle { get; private set; }
	}
}
