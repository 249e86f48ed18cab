/*
 * Carries the graphics surface, pen, anchor, location, size limit, spacing and size-adaption mode
 * that DrawEntryAligned reads to size, place and draw a class entry's sample.
 */
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	public class DrawClassEntryArgs
	{
		public IGraphics Graphics { get; set; }

		public Pen Pen { get; set; }

		public Anchor Anchor { get; set; }

		public PointF Location { get; set; }

		public SizeF MaxAvailableSize { get; set; }

		public float Space { get; set; }

		public SizeAdaption SizeAdaption { get; set; }
	}


}
