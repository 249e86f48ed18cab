using System;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.Transformation;

namespace BriveVik.Common.Graphics.Text
{
	/// <summary>
	/// Rotated string output.
	/// </summary>
	public static class RotatedTextPaint
	{




		/// <summary>
		/// Swaps Near and Far so that alignment stays on the same visual side when the text is
		/// drawn upside down.
		/// </summary>
		static StringAlignment InvertAlignment(StringAlignment s)
		{
			switch (s)
			{
				case StringAlignment.Near:
					return StringAlignment.Far;

				case StringAlignment.Far:
					return StringAlignment.Near;
			}
			return s;
		}




		static void InternalDrawAtRect(IGraphics g, string text, Font font, Brush brush, Brush background, PointF pt, StringFormat sf, float angle,
			StringAlignment verticalAlignment, StringAlignment ascendingTextHorizontalAlignment, StringAlignment descendingTextHorizontalAlignment)
		{




			// Without a format the generic typographic one is used. The clone keeps the caller's
			// format unchanged.
			if (sf == null)
				sf = StringFormat.GenericTypographic;

			var newSf = sf.CloneTyped();
			newSf.Alignment = StringAlignment.Center;
			newSf.LineAlignment = verticalAlignment;


			//make angle range from -180..180
			while (angle > 180)
				angle -= 360;


			while (angle < -180)
				angle += 360;



			//for 90/-90: vertical-align center

			if ((angle - 90) % 180 == 0)
				newSf.LineAlignment = StringAlignment.Center;


			// The horizontal alignment depends on which way the text slopes. At exactly 0 it stays
			// centered.
			if (angle < 0)
				newSf.Alignment = ascendingTextHorizontalAlignment;
			else
				if (angle > 0)
					newSf.Alignment = descendingTextHorizontalAlignment;




			// Between ±90 and ±180 the text is upside down, so the vertical alignment is inverted
			// to keep it on the same side of the anchor.
			if (angle < -90 || angle > 90)//compensate for upside down text
				newSf.LineAlignment = InvertAlignment(verticalAlignment);







			var rot = new Rotation(angle); //counter-clockwise

			// The rotation is ended only after drawing, with no try/finally, so an exception
			// during the draw leaves it applied.
			rot.StartRotation(g, pt);
			TextPaint.Draw(g, text, font, brush, pt, newSf);
			rot.EndRotation(g);


		}







		/// <summary>
		/// Draws the specified text at the specified angle about the specified origin.
		/// </summary>
		public static void DrawAboveRect(IGraphics g, string s, Font font, Brush brush, Brush background, RectangleF frt,
			StringFormat sf, float angle)
		{

			PointF pt = frt.GetCenter();


			// The anchor is the top-center of the rectangle. The text is aligned to sit above it.
			pt.Y = frt.Top;

			//compensate for empty space below the baseline with font-size-units
			if (angle > -90 && angle < 90)
			{
				// The shift is applied only in World or Pixel units, where Size is in drawing
				// units. For example, a 20 px font moves down 2.4.
				if (font.Unit == GraphicsUnit.World || font.Unit == GraphicsUnit.Pixel)
					pt.Y += font.Size * 0.12f;
			}

			InternalDrawAtRect(g, s, font, brush, background, pt, sf, angle,
				StringAlignment.Far,
				StringAlignment.Near,
				StringAlignment.Far);
		}


		/// <summary>
		/// Draws the specified text at the specified angle about the specified origin.
		/// </summary>
		public static void DrawBelowRect(IGraphics g, string s, Font font, Brush brush, Brush background, RectangleF frt,
			StringFormat sf, float angle)
		{


			PointF pt = frt.GetCenter();


			pt.Y = frt.Bottom;

			InternalDrawAtRect(g, s, font, brush, background, pt, sf, angle,
				StringAlignment.Near,
				StringAlignment.Far,
				StringAlignment.Near);
		}





		/// <summary>
		/// Measures the size of rotated text.
		/// </summary>
		public static SizeF MeasureString(IGraphics g, string text, Font font, StringFormat sf, float angle)
		{
			// The width limit is int.MaxValue, so the measured width is the unwrapped width.
			var rtText = g.MeasureString(text, font,int.MaxValue , sf);


			double dRadiant = ((double)angle) * Math.PI / 180;

			Rotation rot = new Rotation(angle);



			var sin = (float)Math.Abs(Math.Sin(dRadiant));
			var cos = (float)Math.Abs(Math.Cos(dRadiant));

			SizeF sz = rtText;
			// These are the axis-aligned bounds of the rotated box. For example, 100x20 at 90°
			// gives 20x100, and at 45° gives about 84.9x84.9.
			sz.Height = rtText.Height * cos + rtText.Width * sin;
			sz.Width = rtText.Width * cos + rtText.Height * sin;
			

			return sz;
		}



	}




}
