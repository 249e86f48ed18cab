/*
 * Gathers drawing helpers: pixel-format bit size, unit and inch conversion, resizing an image into
 * a new icon bitmap, and drawing images with reduced opacity. Bitmaps and graphics are created
 * through the passed IDrawingFactory, and the icon framing reads the shared static colors and
 * angle on each call. The three transparency helpers share one matrix builder, and the
 * ImageAttributes returned by CreateTransparentImageAttributes is the caller's to dispose.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using System;
using System.Runtime.CompilerServices;

namespace BriveVik.Drawing
{
	public static class Extensions
	{
		public static System.Reflection.Assembly Assembly(this Type t)
		{
			return t.Assembly;
		}

	    /// <summary>
		/// Returns the size in bits of an image with a specific pixel format
		/// </summary>
		/// <param name="pixfmt"></param>
		/// <returns></returns>
		public static int GetSizeInBits(this PixelFormat pixfmt)
		{
			// Takes bits 8 to 15 of the format value; for example a value of 0x2009 yields 0x20,
			// which is 32.
			return ((int)pixfmt >> 8) & 0xff;
		}

	    /// <summary>
	    /// These static settings are shared by every GetLargerIcon call, so changing them alters
	    /// all icons framed afterwards.
	    /// </summary>
	    public static Color EnlargedBitmapColor1 = Color.White;
		public static Color EnlargedBitmapColor2 = Color.Gray;
		public static Color EnlargedBitmapColorImageBorder = Color.Gray;
		public static float EnlargedBitmapFillAngle = 45;

		public static IBitmap GetLargerIcon(this IImage bmp, Size s, IDrawingFactory fact)
		{
			return bmp.GetLargerIcon(s, LargerIconFlags.Default, fact);
		}
	    
		public static IBitmap GetLargerIcon(this IImage bmp, Size s, LargerIconFlags flags, IDrawingFactory fact)
		{
			if (bmp == null)
			{
				return null;
			}
			// At the exact size an IBitmap is returned as the same instance, not a copy; a
			// non-bitmap image of that size falls through and is redrawn below.
			if ((s.Width == bmp.Width) && (s.Height == bmp.Height))
			{
				if (bmp is IBitmap)
				{
					return (IBitmap) bmp;
				}
			}

			IBitmap ret;

			// Only a target no larger in both dimensions is scaled down with bicubic filtering; a
			// target larger in either dimension takes the framing path below.
			if ((s.Width <= bmp.Width) && (s.Height <= bmp.Height))
			{
				var newbmp = fact.CreateBitmap(s.Width, s.Height);

				using (IGraphics newgfx = fact.CreateGraphics(newbmp))
				{
					newgfx.Clear(Color.Transparent);
					newgfx.SmoothingMode = SmoothingMode.HighQuality;
					newgfx.InterpolationMode = InterpolationMode.HighQualityBicubic;

					newgfx.DrawImage(bmp, new Rectangle(Point.Empty, newbmp.Size),
						new Rectangle(Point.Empty, bmp.Size), GraphicsUnit.Pixel);
				}
				return newbmp;
			}

			// Image is too small

			ret = fact.CreateBitmap(s.Width, s.Height);
			using (IGraphics gfx = fact.CreateGraphics(ret))
			{
				gfx.Clear(Color.Transparent);
					
				// Double the icon size if its (too small)
				var smallsz = bmp.Size;
				// For example, a 16x16 image into 48x48 becomes 32x32, since 32 fits both ways;
				// into 24x24 it stays 16x16.
				if ((flags & LargerIconFlags.AllowTwofold) != 0)
				{
					if ((smallsz.Width * 2 <= s.Width) && (smallsz.Height * 2 <= s.Height))
					{
						smallsz.Width = smallsz.Width * 2;
						smallsz.Height = smallsz.Height * 2;
					}
				}
				var destRect = new Rectangle(Point.Empty, s);
				// Centers the image; for 32x32 in 48x48 the top left corner is (8,8).
				var smallImageRect = new Rectangle((s.Width - smallsz.Width) / 2, (s.Height - smallsz.Height) / 2, smallsz.Width, smallsz.Height);
				var shadowRect = smallImageRect;
				// The shadow sits 2 pixels right and down and is filled before the image, so the
				// image is drawn over it and only its right and bottom edge lies outside the image
				// area.
				shadowRect.Offset(2, 2);
				var grad = new LinearGradientBrush(destRect, EnlargedBitmapColor1, EnlargedBitmapColor2, EnlargedBitmapFillAngle);
				
				if ((flags & LargerIconFlags.NoGradientFill) == 0)
				{
					gfx.FillRectangle(grad, destRect);
				}
				if ((flags & LargerIconFlags.NoShadow) == 0)
				{
					SolidBrush sh = new SolidBrush(EnlargedBitmapColor2);
					gfx.FillRectangle(sh, shadowRect);	// Shadow
				}
				// Nearest-neighbour drawing keeps pixel edges sharp when the image is doubled.
				gfx.SmoothingMode = SmoothingMode.None;
				gfx.InterpolationMode = InterpolationMode.NearestNeighbor;
				gfx.DrawImage(bmp, smallImageRect);
				if ((flags & LargerIconFlags.NoBorder) == 0)
				{
					gfx.DrawRectangle(new Pen(EnlargedBitmapColorImageBorder, 0.0f), smallImageRect);
				}
			}

			return ret;
		}

		public static SizeF ToInches(this IGraphics g, SizeF s)
		{
			// Applies the graphics transform first, then divides by DPI; for example 96 by 96 at
			// 96 DPI with an identity transform gives 1 by 1 inch.
			s = s.TransformSize(g.Transform);
	        
			s.Width /= g.DpiX;
			s.Height /= g.DpiY;
			return s;
		}


		/// <summary>
		/// Returns number of pixels/unit for the currently selected unit and dpi.
		/// Based on 
		/// http://hg.go-mono.com/mono/file/0ef0d90842c4/mcs/class/System.Drawing/System.Drawing/Font.cs
		/// </summary>
		/// <param name="currentUnit"></param>
		/// <param name="newUnit"></param>
		/// <param name="dpi"></param>
		/// <returns></returns>
		public static float ChangeUnit(this GraphicsUnit currentUnit, GraphicsUnit newUnit, float dpi, float value)
		{
			// The conversion itself is done by Font.unitConversionDpi; this method only unwraps
			// its out result.
			Font.unitConversionDpi(currentUnit, newUnit, dpi, value, out float ret);
			return ret;
		}


		public static ColorMatrix GetTransparentColorMatrix(float fTransparentFactor)
		{
			// An identity matrix except the alpha-to-alpha entry, so colors pass unchanged and
			// alpha is multiplied by the factor: 0.5 halves each pixel's alpha, 1 leaves the image
			// as it was.
			ColorMatrix matrix = new ColorMatrix(new [] {
													 new [] {1.0f,0.0f,0.0f,0.0f,0.0f},
													 new [] {0.0f,1.0f,0.0f,0.0f,0.0f},
													 new [] {0.0f,0.0f,1.0f,0.0f,0.0f},
													 new [] {0.0f,0.0f,0.0f,fTransparentFactor,0.0f},
													 new [] {0.0f,0.0f,0.0f,0.0f,1.0f}
				});
			return matrix;
		}

		public static ImageAttributes CreateTransparentImageAttributes(float fTransparentFactor)
		{
			var imageAttrib = new ImageAttributes();

			// create a color matrix object 
			ColorMatrix matrix = GetTransparentColorMatrix(fTransparentFactor);
			imageAttrib.SetColorMatrix(matrix);
			return imageAttrib;					
		}

		public static IBitmap GetTransparentBitmap(this IBitmap original, float fTransparentFactor, IDrawingFactory fact)
		{
			var result = fact.CreateBitmap(original.Width, original.Height);
			using (var gfx = fact.CreateGraphics(result))
			{
				ColorMatrix matrix = GetTransparentColorMatrix(fTransparentFactor);
				using (var imageAttrib = new ImageAttributes())
				{
					// set the color Matrix attribute 
					imageAttrib.SetColorMatrix(matrix);

					// Draws the whole source in pixel units into a bitmap of the same size, so
					// only the alpha changes.
					gfx.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0f, 0f, (float)original.Width, (float)original.Height, GraphicsUnit.Pixel, imageAttrib);
				};
			}
			return result;
		}

		public static void DrawImageTransparent(this IGraphics graphics,
			IImage image, PointF point, float transparency)
		{
			using (var attrib = CreateTransparentImageAttributes(transparency))
			{
				// Draws the whole image at the point; the attributes are disposed once this call
				// returns.
				graphics.DrawImage(image, point.X, point.Y, new Rectangle(Point.Empty, image.Size),
					attrib);
			}
		}

		public static void DrawImageTransparent(this IGraphics graphics,
			IImage image, RectangleF destRect, float transparency)
		{
			using (var attrib = CreateTransparentImageAttributes(transparency))
			{
				graphics.DrawImage(image, destRect, attrib);
			}
		}
	}
}
