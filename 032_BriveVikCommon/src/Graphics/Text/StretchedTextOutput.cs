/*
 * Draws text stretched so its measured size fills a target rectangle or parallelogram. Each method
 * measures the string and builds a matrix from the measured box at the origin to the target. It
 * prepends that matrix to the current transform, draws in the measured box, and restores the saved
 * transform in a finally block. The halo methods instead build a path of the text, widen it with a
 * round-joined pen of the halo width, and fill it.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.Text
{
	public static class StretchedTextOutput
	{

		/// <summary>
		/// Maps the measured box onto rt by scaling and translation; text measuring 50x10 fitted
		/// into rt (100,200,200,40) scales by 4 both ways, so its corner (50,10) lands on
		/// (300,240).
		/// </summary>
		static Matrix GetMatrix(IGraphics g, string s, Font f, RectangleF rt, out RectangleF rtText)
		{


			//fit text
			// match client rectangle using a transformation matrix


			SizeF size = g.MeasureString(s, f);

			// create a rectangle from measuring the string using the untransformed 
			// graphics context
			rtText = new RectangleF(0, 0, size.Width, size.Height);


			// create a matrix that spans from the image data bounds to the player region bounds
			Matrix m = new Matrix();
			// translate to image-space
			m.Translate(-rtText.X, -rtText.Y, MatrixOrder.Append);

			// scale
			m.Scale(rt.Width / rtText.Width,
				rt.Height / rtText.Height, MatrixOrder.Append);

			// translate to player space
			m.Translate(rt.X, rt.Y, MatrixOrder.Append);

			return m;
		}



		public static void DrawText(IGraphics g, string s, Font f, Brush b, RectangleF rt, StringFormat sf)
		{

			if (string.IsNullOrEmpty(s))
				return;


			RectangleF rtText;
			Matrix m = GetMatrix(g, s, f, rt, out rtText);


			IGraphicsStateEx save = g.SaveTransform();
			try
			{
				// transform the graphics matrix
				Matrix matr = g.Transform;
				// Prepending applies the stretch before the caller's transform, so rt is read in
				// the caller's current coordinates.
				matr.Multiply(m, MatrixOrder.Prepend);
				g.Transform = matr;




				// fill
				g.DrawString(s, f, b, rtText, sf);
			}
			finally
			{
				g.RestoreTransform(save);
			}


		}




		public static void DrawText(IGraphics g, string s, Font f, Brush b, ParallelogramF par, StringFormat sf)
		{

			SizeF size = g.MeasureString(s, f);


			// A zero measured width or height draws nothing, so no mapping is built from an empty
			// box.
			if (size.Width == 0 || size.Height == 0)
				return;


			var rtText = new RectangleF(0, 0, size.Width, size.Height);

			// The transformation comes from a parallelogram built on the measured box toward par,
			// so the text can be skewed as well as scaled.
			var mx = new ParallelogramF(rtText).GetTransformation(par);


			IGraphicsStateEx save = g.SaveTransform();
			try
			{
				// transform the graphics matrix
				Matrix matr = g.Transform;
				matr.Multiply(mx, MatrixOrder.Prepend);
				g.Transform = matr;

				g.DrawString(s, f, b, rtText, sf);
			}
			finally
			{
				g.RestoreTransform(save);
			}

		}


		public static void DrawTextHalo(IGraphics g, string s, Font f, Brush b, ParallelogramF par, StringFormat sf, float fHaloWidth)
		{
			if (string.IsNullOrEmpty(s))
				return;

			var pen = new Pen(Color.Black, fHaloWidth);
			pen.LineJoin = LineJoin.Round;


			//http://www.codeproject.com/HTML-Help/Text-on-Bitmaps.asp


			SizeF size = g.MeasureString(s, f);


			var rtText = new RectangleF(0, 0, size.Width, size.Height);

			var mx = new ParallelogramF(rtText).GetTransformation(par);


			IGraphicsStateEx save = g.SaveTransform();
			try
			{
				// transform the graphics matrix
				Matrix matr = g.Transform;
				matr.Multiply(mx, MatrixOrder.Prepend);
				g.Transform = matr;



				IGraphicsPath pth = ((IHasDrawingFactory)g).DrawingFactory.CreateGraphicsPath();

				pth.AddString(s, f.FontFamily, (int)f.Style, f.Size, rtText, sf);


				// The path is widened in the measured box's coordinates, so the halo width is
				// scaled by the same transform as the glyphs when the path is filled.
				pth.Widen(pen);


				g.FillPath(b, pth);
				(pth as IDisposable)?.Dispose();
			}
			finally
			{
				g.RestoreTransform(save);
				pen.Dispose();
			}

		}


		public static void DrawTextHalo(IGraphics g, string s, Font f, Brush b, RectangleF rt, StringFormat sf, float fHaloWidth)
		{
			if (string.IsNullOrEmpty(s))
				return;

			RectangleF rtText;
			Matrix m = GetMatrix(g, s, f, rt, out rtText);


			IGraphicsStateEx save = g.SaveTransform();
			try
			{
				var pen = new Pen(Color.Black, fHaloWidth);
				pen.LineJoin = LineJoin.Round;


				//http://www.codeproject.com/HTML-Help/Text-on-Bitmaps.asp


				// transform the graphics matrix
				var matr = g.Transform;
				matr.Multiply(m, MatrixOrder.Prepend);


				g.Transform = matr;



				IGraphicsPath pth = ((IHasDrawingFactory)g).DrawingFactory.CreateGraphicsPath();

				pth.Transform(g.Transform);


				pth.AddString(s, f.FontFamily, (int)f.Style, f.Size, rtText, sf);


				pth.Transform(new Matrix());


				pth.Widen(pen);

				g.FillPath(b, pth);
				(pth as IDisposable)?.Dispose();
				pen.Dispose();
			}
			finally
			{
				g.RestoreTransform(save);
			}

		}

	}
}
