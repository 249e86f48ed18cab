/*
 * Draws a string with an optional background box, shadow and halo, either at a point or fitted
 * into a target rectangle. Both Draw overloads paint in the same order: box first, then shadow and
 * halo, then the text, so each later layer covers the earlier ones. A fit-rectangle request with
 * FitIntoRectangle off becomes an at-point request anchored on the rectangle's top edge. An
 * at-point request that has a box measures the text to get a rectangle for that box. Each layer is
 * skipped when its brush or pen fails the visibility checks.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Transformation;

namespace BriveVik.Common.Graphics.Text
{
	/// <summary>
	/// String outputs.
	/// </summary>
	public static class DrawString
	{
		#region private

		/// <summary>
		/// Picks the anchor on the rectangle's top edge that matches the horizontal alignment:
		/// Center gives the top middle, Far the top right, anything else the top left; for a
		/// rectangle at (10,20) sized 100x30, Center yields (60,20).
		/// </summary>
		internal static PointF GetDrawLocation(RectangleF rect, StringAlignment align)
		{
			switch (align)
			{
				case StringAlignment.Center:
					return new PointF(rect.Left + rect.Width / 2, rect.Top);
				case StringAlignment.Far:
					return new PointF(rect.Right, rect.Top);
				default:
					return rect.Location;
			}
		}



		/// <summary>
		/// Check if the gdi-font size is within the valid range. see http://support.microsoft.com/default.aspx?scid=kb;en-us;813283
		/// </summary>
		public static bool IsValidGdipFontSize(IGraphics graphics, Font f)
		{
			if (f == null || graphics == null)
				throw new ArgumentNullException();


			// Takes the fourth element of the current transform as the scale factor and the
			// vertical resolution for the unit conversion.
			return IsValidGdipFontSize(graphics.Transform.Elements[3], graphics.DpiY, f.Size, f.Unit);
		}


		public static bool IsValidGdipFontSize(float scale, float dpi, float fontSize, GraphicsUnit unit)
		{
			float fFontSize = 0f;
			if (unit == GraphicsUnit.Pixel)
			{
				fFontSize = fontSize;
			}
			else
			{
				fFontSize = unit.ChangeUnit(GraphicsUnit.Pixel, dpi, fontSize);
			}
			// Pixel sizes are used as given and other units are first converted to pixels; the
			// scaled size is truncated to an int and must stay below 65535, so a 100-pixel font at
			// scale 1000 gives 100000 and is rejected, while 65534.9 truncates to 65534 and
			// passes.
			fFontSize *= scale;
			return ((int)fFontSize < 65535);
		}

		#endregion

		#region public

		#region Visibility


		public static bool IsVisible(Brush br)
		{
			if (br == null)
				return false;

			// Only a solid brush with zero alpha counts as invisible; every other non-null brush
			// type is treated as visible whatever its colors.
			if (br is SolidBrush)
			{
				if (((SolidBrush)br).Color.A == 0)
					return false;
			}

			return true;
		}


		public static bool IsVisible(Pen pen)
		{
			if (pen == null)
				return false;

			if (pen.Color.A == 0)
				return false;


			return true;
		}

		#endregion


		static DrawStringAtPointArgs ToStringAtPointArgs(DrawStringFitRectArgs info)
		{
			DrawStringAtPointArgs newData = new DrawStringAtPointArgs();


			newData.Brush = info.Brush;
			newData.Font = info.Font;
			newData.StringFormat = info.StringFormat;
			newData.BackgroundBoxArgs = info.BackgroundBoxArgs;
			newData.ShadowArgs = info.ShadowArgs;
			newData.HaloArgs = info.HaloArgs;

			// StringFormat must be non-null here, because its alignment chooses the top-edge
			// anchor for the text.
			newData.Location = GetDrawLocation(info.TargetRectangle, info.StringFormat.Alignment);
			return newData;
		}


		static DrawStringFitRectArgs ToStringFitRectArgs(IGraphics graphics, string text, DrawStringAtPointArgs info)
		{
			DrawStringFitRectArgs newData = new DrawStringFitRectArgs();


			newData.Brush = info.Brush;
			newData.Font = info.Font;
			newData.StringFormat = info.StringFormat;
			newData.BackgroundBoxArgs = info.BackgroundBoxArgs;
			newData.ShadowArgs = info.ShadowArgs;
			newData.HaloArgs = info.HaloArgs;

			newData.FitIntoRectangle = true;

			// Measures the text at the point, then asks AlignmentOffset for the midpoint of the
			// text's box so the rectangle is centered on it; a midpoint of (50,40) with a measured
			// size of 80x20 gives the rectangle (10,30,80,20).
			SizeF size = graphics.MeasureString(text, info.Font, info.Location, info.StringFormat);

			PointF pt = AlignmentOffset.OffsetCenteredRectMidpoint(info.Location, size, info.StringFormat);

			newData.TargetRectangle = new RectangleF(pt.X - size.Width / 2, pt.Y - size.Height / 2, size.Width, size.Height);
			return newData;
		}


		/// <summary>
		/// Draw string with draw-information.
		/// </summary>
		public static void Draw(IGraphics graphics, string text, DrawStringFitRectArgs info)
		{
			// Without fitting, the rectangle only supplies an anchor point and the text keeps its
			// natural size.
			if (!info.FitIntoRectangle)
			{

				Draw(graphics, text, ToStringAtPointArgs(info));

				return;
			}



			BriveVik.Common.Graphics.Text.DrawString.DrawBox(graphics, text, info);
			BriveVik.Common.Graphics.Text.DrawString.DrawEffectStreched(graphics, text, info);
			BriveVik.Common.Graphics.Text.DrawString.DrawTextStretched(graphics, text, info);
		}


		/// <summary>
		/// Draw string with draw-information.
		/// </summary>
		public static void Draw(IGraphics graphics, string text, DrawStringAtPointArgs info)
		{
			BriveVik.Common.Graphics.Text.DrawString.DrawBox(graphics, text, info);
			BriveVik.Common.Graphics.Text.DrawString.DrawEffectAt(graphics, text, info);
			BriveVik.Common.Graphics.Text.DrawString.DrawTextAt(graphics, text, info);
		}


		static void DrawTextStretched(IGraphics graphics, string text, DrawStringFitRectArgs info)
		{
			if (!IsVisible(info.Brush))
				return;



			BriveVik.Common.Graphics.Text.StretchedTextOutput.DrawText(graphics, text, info.Font, info.Brush, info.TargetRectangle, info.StringFormat);
		}




		public static void DrawTextAt(IGraphics graphics, string text, DrawStringAtPointArgs info)
		{
			if (!IsVisible(info.Brush))
				return;

			TextPaint.Draw(graphics, text, info.Font, info.Brush, info.Location, info.StringFormat);
		}







		public static void DrawEffectAt(IGraphics graphics, string text, DrawStringAtPointArgs info)
		{


			if (info.ShadowArgs != null && IsVisible(info.ShadowArgs.Brush))
			{
				PointF pt = info.Location;

				// The shadow is the same text drawn in the shadow brush, shifted by ShadowWidth
				// right and down, and it is painted before the halo.
				pt.X += info.ShadowArgs.ShadowWidth;
				pt.Y += info.ShadowArgs.ShadowWidth;


				TextPaint.Draw(graphics, text, info.Font, info.ShadowArgs.Brush, pt, info.StringFormat);
			}

			if (info.HaloArgs != null && IsVisible(info.HaloArgs.Brush))
			{
				SpecialEffectsTextOutput.DrawTextHalo(graphics, text, info.Font, info.HaloArgs.Brush, info.Location, info.StringFormat, info.HaloArgs.HaloWidth);
			}


			
		}





		public static void DrawEffectStreched(IGraphics graphics, string text, DrawStringFitRectArgs info)
		{
			if (info.ShadowArgs != null && IsVisible(info.ShadowArgs.Brush))
			{
				RectangleF rect = info.TargetRectangle;
				// The shadow rectangle keeps the target size and is only moved, so the shadow is
				// stretched exactly like the text.
				rect.Offset(info.ShadowArgs.ShadowWidth, info.ShadowArgs.ShadowWidth);

				StretchedTextOutput.DrawText(graphics, text, info.Font, info.ShadowArgs.Brush, rect, info.StringFormat);
			}


			if (info.HaloArgs != null && IsVisible(info.HaloArgs.Brush))
			{
				StretchedTextOutput.DrawTextHalo(graphics, text, info.Font, info.HaloArgs.Brush, info.TargetRectangle, info.StringFormat, info.HaloArgs.HaloWidth);
			}
		}




		#region box

		public static void DrawBox(IGraphics graphics, string text, DrawStringAtPointArgs info)
		{
			if (info.BackgroundBoxArgs == null)
				return;


			// An at-point request has no rectangle, so the box is built around the measured text
			// before the rectangle overload draws it.
			DrawStringFitRectArgs data = ToStringFitRectArgs(graphics, text, info);

			DrawBox(graphics, text, data);
		}



		public static void DrawBox(IGraphics graphics, string text, DrawStringFitRectArgs info)
		{
			if (info.BackgroundBoxArgs == null)
				return;



			bool fUseBrush = IsVisible(info.BackgroundBoxArgs.Brush);
			bool fUsePen = IsVisible(info.BackgroundBoxArgs.Pen);

			if (!fUseBrush && !fUsePen)
				return;

			RectangleF rect = info.TargetRectangle;

			// Inflate grows each side by the given amount, so an 80x20 rectangle at (10,30) with
			// Inflate 3 becomes 86x26 at (7,27).
			rect.Inflate(info.BackgroundBoxArgs.Inflate, info.BackgroundBoxArgs.Inflate);


			if (fUseBrush)
			{
				// The fill runs before the outline so the pen stays on top; the brush is prepared
				// for the inflated rectangle inside a using scope that ends right after filling.
				using (PrepareBrushInplaceScope brush = new PrepareBrushInplaceScope(info.BackgroundBoxArgs.Brush))
				{
					brush.PrepareForDrawing(graphics, rect);
					graphics.FillRectangle(brush.Brush, rect);


				}

			}



			if (fUsePen)
			{
				graphics.DrawRectangle(info.BackgroundBoxArgs.Pen, rect.Left, rect.Top, rect.Width, rect.Height);
			}

		}
		#endregion

		#endregion


	}



}
