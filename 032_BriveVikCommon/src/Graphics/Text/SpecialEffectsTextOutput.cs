using System;
using BriveVik.Drawing;
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.Text
{
	/// <summary>
	/// Special output of strings applying effects like const font width.
	/// </summary>
	public static class SpecialEffectsTextOutput
	{


		const float fEpsilon = 0.0001f;



		/// <summary>
		/// Treats a scale below 10 on either axis as low, and then the normal transformed output is
		/// used.
		/// </summary>
		static bool IsLowScaled(Matrix mx)
		{
			return Math.Abs(mx.Elements[0]) < 10 || Math.Abs(mx.Elements[3]) < 10;
		}


		/// <summary>
		/// Check of string output with the given matrix should be done as a graphicspath-halo.
		/// </summary>
		public static bool ShouldUseNormalOutput(Matrix m)
		{
			// Only unrotated, strongly scaled transforms go through the rescaling path. Rotated
			// ones keep the current transform.
			if (m.IsRotated(fEpsilon))
				return true;


			if (IsLowScaled(m)) //no arithmetic over/underflow
				return true;



			return false;
		}


		/// <summary>
		/// Draws the string with halo in the given rectangle
		/// </summary>
		public static void DrawTextHalo(IGraphics g, string s, Font f, Brush b, RectangleF rtText, StringFormat sf, float fHaloWidth, bool fitRectangle)
		{
			IGraphicsStateEx save = null;//stop transform for correct halo


			if (!ShouldUseNormalOutput(g.Transform))
			{//scaling but no rotation = GraphicsPath calculation

				// Only the x scale is used for the font and halo width, so unequal x and y scales
				// are not matched exactly.
				if (g.Transform.Elements[0] != 1)
				{
					var scale = g.Transform.Elements[0];

					fHaloWidth *= scale;
					// The rectangle is moved into device space because the transform is reset
					// below.
					rtText = rtText.TransformRect(g.Transform);

					f = f.Scale(scale);

					save = g.SaveTransform();


					g.ResetTransform();
				}


			}



			try
			{//GraphicsPath did not work! scaled out of bound modifies complete result matrix

				var pen = new Pen(Color.Black, fHaloWidth);
				pen.LineJoin = LineJoin.Round;




				IGraphicsPath pth = ((IHasDrawingFactory)g).DrawingFactory.CreateGraphicsPath();

				try
				{
					if (fitRectangle)
					{
						pth.AddString(s, f.FontFamily, (int)f.Style, f.Size, rtText, sf);
					}
					else
					{
						pth.AddString(s, f.FontFamily, (int)f.Style, f.Size,
							DrawString.GetDrawLocation(rtText, sf.Alignment), sf);
					}

					pth.Widen(pen);


					g.FillPath(b, pth);
				}
				finally
				{
					pen.Dispose();
					(pth as IDisposable)?.Dispose();
				}
			}
			finally
			{//restore transformation

				// The transform is restored only when it was reset, that is, when save is not
				// null.
				if (save != null)
					g.RestoreTransform(save);

			}


		}


		/// <summary>
		/// Draws the string with halo in the given rectangle
		/// </summary>
		public static void DrawTextHalo(IGraphics g, string s, Font f, Brush b, RectangleF rtText, StringFormat sf, float fHaloWidth)
		{
			DrawTextHalo(g, s, f, b, rtText, sf, fHaloWidth, true);
		}



		public static void DrawTextHalo(IGraphics g, string s, Font f, Brush b, PointF pt, StringFormat sf, float fHaloWidth)
		{

			IGraphicsStateEx save = null;//stop transform for correct halo


			if (!ShouldUseNormalOutput(g.Transform))
			{//scaling but no rotation = GraphicsPath calculation

				if (g.Transform.Elements[0] != 1)
				{
					var scale = g.Transform.Elements[0];

					fHaloWidth *= scale;
					pt = pt.TransformPoint(g.Transform);

					f = f.Scale(scale);

					save = g.SaveTransform();


					g.ResetTransform();
				}


			}



			try
			{//GraphicsPath did not work! scaled out of bound modifies complete result matrix

				var pen = new Pen(Color.Black, fHaloWidth);
				pen.LineJoin = LineJoin.Round;




				IGraphicsPath pth = ((IHasDrawingFactory)g).DrawingFactory.CreateGraphicsPath();

				// Converts the font size into world units under the current transform, since
				// AddString takes an em size in path units.
				float newSize = GraphicsUnitSupport.GetDestPerSrcUnits(f.Unit, GraphicsUnit.World, g.DpiY, g.Transform) * f.Size;

				pth.AddString(s, f.FontFamily, (int)f.Style, newSize, pt, sf);

				pth.Widen(pen);


				g.FillPath(b, pth);
			}
			finally
			{//restore transformation

				if (save != null)
					g.RestoreTransform(save);

			}


		}

	}
}
