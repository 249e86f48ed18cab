using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Text
{
	/// <summary>
	/// Argument container for DrawString.
	/// </summary>
	public class DrawStringArgsBase
	{

		public StringFormat StringFormat { get; set; }

		public Font Font { get; set; }

		public Brush Brush { get; set; }

		public DrawStringBackgroundBoxArgs BackgroundBoxArgs { get; set; }

		public DrawStringShadowArgs ShadowArgs { get; set; }

		public DrawStringHaloArgs HaloArgs { get; set; }


	}



	/// <summary>
	/// FitIntoRectangle must be true for the text to be stretched into TargetRectangle. Otherwise
	/// only the anchor point taken from the rectangle is used.
	/// </summary>
	public class DrawStringFitRectArgs : DrawStringArgsBase
	{
		public RectangleF TargetRectangle;


		/// <summary>
		/// Fit the string into the given rectangle.
		/// </summary>
		public bool FitIntoRectangle;
	}



	public class DrawStringAtPointArgs : DrawStringArgsBase
	{
		public PointF Location;
	}


	/// <summary>
	/// Attributes for background box.
	/// </summary>
	public class DrawStringBackgroundBoxArgs
	{
		public Brush Brush;

		public Pen Pen;

		/// <summary>
		/// Padding added on each side of the text rectangle. It can be negative.
		/// </summary>
		public float Inflate;
	}


	/// <summary>
	/// Attributes for shadow.
	/// </summary>
	public class DrawStringShadowArgs
	{
		/// <summary>
		/// Offset of the shadow in both x and y, in the units of the current transform.
		/// </summary>
		public float ShadowWidth;


		public Brush Brush;
	}


	/// <summary>
	/// Attributes for halo/outline.
	/// </summary>
	public class DrawStringHaloArgs
	{
		/// <summary>
		/// Width of the outline pen. The widened outline reaches about half of this value past each
		/// glyph edge.
		/// </summary>
		public float HaloWidth;

		public Brush Brush;
	}
}
