/*
 * Stands in where a shape must be given but nothing should appear: both draw methods do nothing
 * and Ratio is 1.
 */
using System.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class EmptyGraphicOutputs : IHardcodedGraphicsOutput
	{
		public void Draw(BriveVik.Drawing.IGraphics g, BriveVik.Drawing.SizeF size, BriveVik.Drawing.PointF mitte, BriveVik.Drawing.Brush br, BriveVik.Drawing.Pen p)
		{
			// no draw
		}

		public void DrawMultiple(BriveVik.Drawing.IGraphics g, BriveVik.Drawing.SizeF size, System.Collections.Generic.IEnumerable<BriveVik.Drawing.PointF> mittelpunkte, BriveVik.Drawing.Brush br, BriveVik.Drawing.Pen p)
		{
			// no draw
		}

		/// <summary>
		/// Not virtual, unlike the other outputs, so subclasses cannot change it.
		/// </summary>
		public float Ratio
		{
			get
			{
				return 1;
			}
		}
	}
}
