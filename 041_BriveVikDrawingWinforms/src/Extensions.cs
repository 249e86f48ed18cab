using System;
using System.Linq;
using GDo = System.Drawing;
using LT = BriveVik;
using LtD = BriveVik.Drawing;
using LTDr2 = BriveVik.Drawing.Drawing2D;
using LTImg = BriveVik.Drawing.Imaging;
using MelraNia = BriveVik.GDI;
namespace BriveVik.Drawing.Winforms
{
	// Contains extensions for the respective drawing entity/layer.
	public static class Extensions
	{
		#region drawing

		/// <summary>
		/// Convert the BriveVik-Point object to a Drawing-Point object
		/// </summary>
		/// <param name="p">The BriveVik-Point object to be converted</param>
		/// <returns>The converted Drawing-Point object</returns>
		public static GDo.Point ToGDI(this LtD.Point p)
		{
			return new GDo.Point(p.X, p.Y);
		}

		/// <summary>
		/// Convert the Drawing-Point object to a BriveVik-Point object.
		/// </summary>
		/// <param name="p">The Drawing-Point object to be converted.</param>
		/// <returns>The converted BriveVik-Point object.</returns>
		public static LtD.Point FromGDI(this GDo.Point p)
		{
			return new LtD.Point(p.X, p.Y);
		}

		/// <summary>
		/// Convert the BriveVik-Point array to a Drawing-Point object
		/// </summary>
		/// <param name="pts">The BriveVik-Point array to be converted or null</param>
		/// <returns>The converted Drawing-Point array or null or null</returns>
		public static GDo.Point[] ToGDI(this LtD.Point[] pts)
		{
			if (pts == null)
				return null;
			GDo.Point[] p = new GDo.Point[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].ToGDI();
			return p;
		}

		/// <summary>
		/// Convert the Drawing-Point array to a BriveVik-Point object.
		/// </summary>
		/// <param name="pts">The Drawing-Point array to be converted or null.</param>
		/// <returns>The converted BriveVik-Point array or null.</returns>
		public static LtD.Point[] FromGDI(this GDo.Point[] pts)
		{
			if (pts == null)
				return null;
			LtD.Point[] p = new LtD.Point[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].FromGDI();
			return p;
		}
		/// <summary>
		/// Convert the BriveVik-PointF object to a Drawing-PointF object
		/// </summary>
		/// <param name="p">The BriveVik-PointF object to be converted</param>
		/// <returns>The converted Drawing-PointF object</returns>
		public static GDo.PointF ToGDI(this LtD.PointF p)
		{
			return new GDo.PointF(p.X, p.Y);
		}

		/// <summary>
		/// Convert the Drawing-PointF object to a BriveVik-PointF object.
		/// </summary>
		/// <param name="p">The Drawing-PointF object to be converted.</param>
		/// <returns>The converted BriveVik-PointF object.</returns>
		public static LtD.PointF FromGDI(this GDo.PointF p)
		{
			return new LtD.PointF(p.X, p.Y);
		}

		/// <summary>
		/// Convert the BriveVik-PointF array to a Drawing-PointF object
		/// </summary>
		/// <param name="pts">The BriveVik-PointF array to be converted or null</param>
		/// <returns>The converted Drawing-PointF array or null or null</returns>
		public static GDo.PointF[] ToGDI(this LtD.PointF[] pts)
		{
			if (pts == null)
				return null;
			GDo.PointF[] p = new GDo.PointF[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].ToGDI();
			return p;
		}

		/// <summary>
		/// Convert the Drawing-PointF array to a BriveVik-PointF object.
		/// </summary>
		/// <param name="pts">The Drawing-PointF array to be converted or null.</param>
		/// <returns>The converted BriveVik-PointF array or null.</returns>
		public static LtD.PointF[] FromGDI(this GDo.PointF[] pts)
		{
			if (pts == null)
				return null;
			LtD.PointF[] p = new LtD.PointF[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].FromGDI();
			return p;
		}

		/// <summary>
		/// Convert the BriveVik-Rectangle object to a Drawing-Rectangle object
		/// </summary>
		/// <param name="r">The BriveVik-Rectangle object to be converted</param>
		/// <returns>The converted Drawing-Rectangle object</returns>
		public static GDo.Rectangle ToGDI(this LtD.Rectangle r)
		{
			return new GDo.Rectangle(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Convert the Drawing-Rectangle object to a BriveVik-Rectangle object.
		/// </summary>
		/// <param name="r">The Drawing-Rectangle object to be converted.</param>
		/// <returns>The converted BriveVik-Rectangle object.</returns>
		public static LtD.Rectangle FromGDI(this GDo.Rectangle r)
		{
			return new LtD.Rectangle(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Convert the BriveVik-Rectangle array to a Drawing-Rectangle object
		/// </summary>
		/// <param name="pts">The BriveVik-Rectangle array to be converted or null</param>
		/// <returns>The converted Drawing-Rectangle array or null or null</returns>
		public static GDo.Rectangle[] ToGDI(this LtD.Rectangle[] pts)
		{
			if (pts == null)
				return null;
			GDo.Rectangle[] p = new GDo.Rectangle[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].ToGDI();
			return p;
		}

		/// <summary>
		/// Convert the Drawing-Rectangle array to a BriveVik-Rectangle object.
		/// </summary>
		/// <param name="pts">The Drawing-Rectangle array to be converted or null.</param>
		/// <returns>The converted BriveVik-Rectangle array or null.</returns>
		public static LtD.Rectangle[] FromGDI(this GDo.Rectangle[] pts)
		{
			if (pts == null)
				return null;
			LtD.Rectangle[] p = new LtD.Rectangle[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].FromGDI();
			return p;
		}

		/// <summary>
		/// Convert the BriveVik-RectangleF object to a Drawing-RectangleF object
		/// </summary>
		/// <param name="r">The BriveVik-RectangleF object to be converted</param>
		/// <returns>The converted Drawing-RectangleF object</returns>
		public static GDo.RectangleF ToGDI(this LtD.RectangleF r)
		{
			return new GDo.RectangleF(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Convert the Drawing-RectangleF object to a BriveVik-RectangleF object.
		/// </summary>
		/// <param name="r">The Drawing-RectangleF object to be converted.</param>
		/// <returns>The converted BriveVik-RectangleF object.</returns>
		public static LtD.RectangleF FromGDI(this GDo.RectangleF r)
		{
			return new LtD.RectangleF(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Convert the BriveVik-RectangleF array to a Drawing-RectangleF object
		/// </summary>
		/// <param name="pts">The BriveVik-RectangleF array to be converted or null</param>
		/// <returns>The converted Drawing-RectangleF array or null or null</returns>
		public static GDo.RectangleF[] ToGDI(this LtD.RectangleF[] pts)
		{
			if (pts == null)
				return null;
			GDo.RectangleF[] p = new GDo.RectangleF[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].ToGDI();
			return p;
		}

		/// <summary>
		/// Convert the Drawing-RectangleF array to a BriveVik-RectangleF object.
		/// </summary>
		/// <param name="pts">The Drawing-RectangleF array to be converted or null.</param>
		/// <returns>The converted BriveVik-RectangleF array or null.</returns>
		public static LtD.RectangleF[] FromGDI(this GDo.RectangleF[] pts)
		{
			if (pts == null)
				return null;
			LtD.RectangleF[] p = new LtD.RectangleF[pts.Length];
			for (int i = 0; i < pts.Length; i++)
				p[i] = pts[i].FromGDI();
			return p;
		}

		/// <summary>
		/// Convert the BriveVik-Size object to a Drawing-Size object
		/// </summary>
		/// <param name="p">The BriveVik-Size object to be converted</param>
		/// <returns>The converted Drawing-Size object</returns>
		public static GDo.Size ToGDI(this LtD.Size p)
		{
			return new GDo.Size(p.Width, p.Height);
		}


		/// <summary>
		/// Convert the Drawing-Size object to a BriveVik-Size object.
		/// </summary>
		/// <param name="p">The Drawing-Size object to be converted.</param>
		/// <returns>The converted BriveVik-Size object.</returns>
		public static LtD.Size FromGDI(this GDo.Size p)
		{
			return new LtD.Size(p.Width, p.Height);
		}

		/// <summary>
		/// Convert the BriveVik-SizeF object to a Drawing-SizeF object
		/// </summary>
		/// <param name="p">The BriveVik-SizeF object to be converted</param>
		/// <returns>The converted Drawing-SizeF object</returns>
		public static GDo.SizeF ToGDI(this LtD.SizeF p)
		{
			return new GDo.SizeF(p.Width, p.Height);
		}

		/// <summary>
		/// Convert the Drawing-SizeF object to a BriveVik-SizeF object.
		/// </summary>
		/// <param name="p">The Drawing-SizeF object to be converted.</param>
		/// <returns>The converted BriveVik-SizeF object.</returns>
		public static LtD.SizeF FromGDI(this GDo.SizeF p)
		{
			return new LtD.SizeF(p.Width, p.Height);
		}

		/// <summary>
		/// Convert the BriveVik-Color object to a Drawing-Color object
		/// </summary>
		/// <param name="c">The BriveVik-Color object to be converted</param>
		/// <returns>The converted Drawing-Color object</returns>
		public static GDo.Color ToGDI(this LtD.Color c)
		{
			// Empty is mapped explicitly because the ARGB value of Empty is 0, the same as
			// transparent black, and Empty would otherwise be lost.
			if (c.IsEmpty)
				return GDo.Color.Empty;
			return GDo.Color.FromArgb(c.ToArgb());
		}

		/// <summary>
		/// Convert the BriveVik-Color object to a Drawing-Color object
		/// </summary>
		/// <param name="c">The BriveVik-Color object to be converted</param>
		/// <returns>The converted Drawing-Color object</returns>
		public static GDo.Color? ToGDI(this LtD.Color? c)
		{
			if (!c.HasValue)
				return null;
			return (c.Value).ToGDI();
		}

		/// <summary>
		/// Convert the Drawing-Color object to a BriveVik-Color object.
		/// </summary>
		/// <param name="c">The Drawing-Color object to be converted.</param>
		/// <returns>The converted BriveVik-Color object.</returns>
		public static LtD.Color FromGDI(this GDo.Color c)
		{
			// The empty check keeps Color.Empty distinct from a zero ARGB value when converting
			// back.
			if (c.IsEmpty)
				return LtD.Color.Empty;
			return LtD.Color.FromArgb(c.ToArgb());
		}

		/// <summary>
		/// Returns the BriveVik-Color representation of the passed object or Color.Transparent, if the value is not convertible.
		/// </summary>
		/// <param name="o">The value to check if it's an BriveVik-Color or a Drawing-Color object.</param>
		/// <returns>The passed value; converted to an BriveVik-Color object.</returns>
		public static LtD.Color AsLTColor(this Object o)
		{
			if (o is LtD.Color)
				return (LtD.Color)o;
			if (o is GDo.Color)
				return ((GDo.Color)o).FromGDI();
			// Anything that is not a color, null included, yields Transparent rather than an
			// exception.
			return LtD.Color.Transparent;
		}

		/// <summary>
		/// Convert the BriveVik-Color array to a Drawing-Color array
		/// </summary>
		/// <param name="clr">The BriveVik-Color array to be converted.</param>
		/// <returns>The converted Drawing-Color array.</returns>
		public static GDo.Color[] ToGDI(this LtD.Color[] clr)
		{
			if (clr == null)
				return null;
			GDo.Color[] cl = new GDo.Color[clr.Length];
			for (int i = 0; i < clr.Length; i++)
				cl[i] = clr[i].ToGDI();
			return cl;
		}

		/// <summary>
		/// Convert the Drawing-Color array to a BriveVik-Color array.
		/// </summary>
		/// <param name="clr">The Drawing-Color array to be converted.</param>
		/// <returns>The converted BriveVik-Color array.</returns>
		public static LtD.Color[] FromGDI(this GDo.Color[] clr)
		{
			if (clr == null)
				return null;
			LtD.Color[] cl = new LtD.Color[clr.Length];
			for (int i = 0; i < clr.Length; i++)
				cl[i] = clr[i].FromGDI();
			return cl;
		}
		#endregion

		#region drawing2d
		/// <summary>
		/// Convert the BriveVik-Pen object to a Drawing-Pen object
		/// </summary>
		/// <param name="p">The Drawing-Pen object or null</param>
		/// <param name="autodispose">Indicates if the Drawing-Pen object should be disposed automatically.</param>
		/// <returns>The converted Drawing-Pen object</returns>
		public static System.Drawing.Pen ToGDI(this LtD.Pen p, bool autodispose = true)
		{
			// The cached native pen is created once per BriveVik pen through
			// WFGraphics.CreateGDIPlusPenFromPen and reused on later calls. The cast to
			// CachedObject throws InvalidCastException when the pen does not derive from it. A
			// null pen is not checked here, so the cast yields null and the GetCached call throws
			// NullReferenceException.
			return (GDo.Pen)((CachedObject)p).GetCached(WFGraphics.CreateGDIPlusPenFromPen, typeof(WFGraphics), autodispose);
		}

		/// <summary>
		/// Convert the Drawing-Pen object to a BriveVik-Pen object.
		/// </summary>
		/// <param name="p">The Drawing-Pen object to be converted.</param>
		/// <returns>The converted BriveVik-Pen object or null.</returns>
		public static LtD.Pen FromGDI(this GDo.Pen p)
		{
			if (p == null)
				return null;
			LtD.Pen pen;
			// A pen without a brush only has its color converted. The Color-based FromGDI is
			// bypassed here, so an empty color becomes its ARGB value, not Color.Empty.
			if (p.Brush == null)
				pen = new LtD.Pen(LtD.Color.FromArgb(p.Color.ToArgb()), p.Width);
			else
				pen = new LtD.Pen(p.Brush.FromGDI(), p.Width);
			pen.Alignment = (LTDr2.PenAlignment)p.Alignment;
			// CompoundArray is cloned so the new pen never shares the array with the native pen.
			// An empty array is skipped and the default is kept.
			if (p.CompoundArray != null && p.CompoundArray.Length > 0)
				pen.CompoundArray = (float[])p.CompoundArray.Clone();
			if (p.EndCap == GDo.Drawing2D.LineCap.Custom)
				pen.CustomEndCap = p.CustomEndCap.FromGDI();
			else
				pen.EndCap = (LTDr2.LineCap)p.EndCap;
			if (p.StartCap == GDo.Drawing2D.LineCap.Custom)
				pen.CustomStartCap = p.CustomStartCap.FromGDI();
			else
				pen.StartCap = (LTDr2.LineCap)p.StartCap;
			pen.DashCap = (LTDr2.DashCap)p.DashCap;
			pen.DashOffset = p.DashOffset;
			// A custom dash pattern is copied only when a pattern exists. Otherwise the dash style
			// is assigned, and a Custom style without a pattern arrives as a plain style value.
			if (p.DashStyle == GDo.Drawing2D.DashStyle.Custom && p.DashPattern != null)
				pen.DashPattern = (float[])p.DashPattern.Clone();
			else
				pen.DashStyle = (LTDr2.DashStyle)p.DashStyle;
			pen.LineJoin = (LTDr2.LineJoin)p.LineJoin;
			pen.MiterLimit = p.MiterLimit;
			// The six Elements are the 3x2 affine matrix in order m11, m12, m21, m22, dx, dy.
			using (GDo.Drawing2D.Matrix tm = p.Transform)
			{
				if (tm != null)
				{
					float[] el = tm.Elements;
					pen.Transform = new LTDr2.Matrix(el[0],
					el[1], el[2],
					el[3], el[4],
					el[5]);
				}
			}
			return pen;
		}


		/// <summary>
		/// Convert the BriveVik-Brush object to a Drawing-Brush object
		/// </summary>
		/// <param name="br">The BriveVik-Brush object or null</param>
		/// <param name="autodispose">Indicates if the Drawing-Pen object should be disposed automatically.</param>
		/// <returns>The converted Drawing-Brush object or null.</returns>
		public static GDo.Brush ToGDI(this LtD.Brush br, bool autodispose = true)
		{
			if (br == null)
				return null;
			// The native brush is cached on the BriveVik brush. With autodispose set, the cache is
			// expected to own its disposal.
			GDo.Brush gbr =
				(System.Drawing.Brush)((CachedObject)br).GetCached(WFGraphics.CreateGDIPlusBrushFromBrush,
				typeof(WFGraphics), autodispose);
			return gbr;
		}
		/// <summary>
		/// Convert the Drawing-Brush object to a BriveVik-Brush object.
		/// </summary>
		/// <param name="br">The Drawing-Brush object to be converted or null.</param>
		/// <returns>The converted BriveVik-Brush object or null.</returns>
		public static LtD.Brush FromGDI(this GDo.Brush br)
		{
			LtD.Brush bret = null;
			if (br == null)
				return null;
			// IRegisteredBrush is tested first so that a registered brush that also derives from a
			// concrete GDI+ brush uses its own conversion.
			if (br is IRegisteredBrush)
				bret = ((IRegisteredBrush)br).FromGDI();
			else if (br is GDo.SolidBrush)
				bret = new LtD.SolidBrush((br as GDo.SolidBrush).Color.FromGDI());
			else if (br is GDo.Drawing2D.HatchBrush)
			{
				var hb = br as GDo.Drawing2D.HatchBrush;
				bret = new LTDr2.HatchBrush((LTDr2.HatchStyle)hb.HatchStyle, hb.ForegroundColor.FromGDI(), hb.BackgroundColor.FromGDI());
			}
			else if (br is GDo.TextureBrush)
			{
				var tb = br as GDo.TextureBrush;
				bret = new LtD.TextureBrush(tb.Image.FromGDI(), (LTDr2.WrapMode)tb.WrapMode);
				(bret as LtD.TextureBrush).Transform = tb.Transform.FromGDI();
			}
			else if (br is GDo.Drawing2D.LinearGradientBrush)
			{
				var lgrb = br as GDo.Drawing2D.LinearGradientBrush;
				// BriveVik's LinearGradientBrush is built from exactly two colors, so any other
				// count is rejected with an ArgumentException.
				if (lgrb.LinearColors.Length != 2)
					throw new ArgumentException("LinearColors");
				// The angle is passed as 0 because the orientation of the source brush is carried
				// by the Transform copied next.
				bret = new LTDr2.LinearGradientBrush(lgrb.Rectangle.FromGDI(),
				lgrb.LinearColors[0].FromGDI(), lgrb.LinearColors[1].FromGDI(), 0f);
				(bret as LTDr2.LinearGradientBrush).Transform = lgrb.Transform.FromGDI();
				(bret as LTDr2.LinearGradientBrush).GammaCorrection = lgrb.GammaCorrection;
				(bret as LTDr2.LinearGradientBrush).InterpolationColors = lgrb.InterpolationColors.FromGDI();
				(bret as LTDr2.LinearGradientBrush).WrapMode = (LTDr2.WrapMode)lgrb.WrapMode;
			}
			else if (br is GDo.Drawing2D.PathGradientBrush)
			{
			}
			else
				throw new ArgumentException();
			return bret;
		}

		/// <summary>
		/// Returns the System.Drawing-Brush representation of the passed object or null
		/// if the passed object is not convertible.
		/// </summary>
		/// <param name="o">The value to check if it's an BriveVik-Brush or Drawing-Brush object.</param>
		/// <param name="autodispose">Indicates if the underlying Drawing-Brush object should be
		/// disposed automatically.</param>
		/// <returns>The passed value as or converted to a Drawing-Brush object; or null</returns>
		public static GDo.Brush AsGDIBrush(this object o, bool autodispose = true)
		{
			// A native brush is returned unchanged, so autodispose has no effect on it.
			if (o is GDo.Brush)
				return o as GDo.Brush;
			if (o is LtD.Brush)
				return (o as LtD.Brush).ToGDI(autodispose);
			return null;
		}

		/// <summary>
		/// Convert the BriveVik-ColorBlend object to a Drawing-ColorBlend object.
		/// </summary>
		/// <param name="cb">The BriveVik-ColorBlend object to be converted or null.</param>
		/// <returns>The converted Drawing-ColorBlend object or null or null.</returns>
		public static GDo.Drawing2D.ColorBlend ToGDI(this LTDr2.ColorBlend cb)
		{
			if (cb == null)
				return null;
			GDo.Drawing2D.ColorBlend ncb = new GDo.Drawing2D.ColorBlend();
			ncb.Colors = cb.Colors.ToGDI();
			// Positions is cloned, so a null Positions throws NullReferenceException. The same
			// applies to Colors, which only passes through as null.
			ncb.Positions = (float[])cb.Positions.Clone();
			return ncb;
		}

		/// <summary>
		/// Convert the Drawing-ColorBlend object to a BriveVik-ColorBlend object.
		/// </summary>
		/// <param name="cb">The Drawing-ColorBlend object to be converted or null.</param>
		/// <returns>The converted BriveVik-ColorBlend object or null.</returns>
		public static LTDr2.ColorBlend FromGDI(this GDo.Drawing2D.ColorBlend cb)
		{
			if (cb == null)
				return null;
			LTDr2.ColorBlend ncb = new LTDr2.ColorBlend();
			ncb.Colors = cb.Colors.FromGDI();
			ncb.Positions = (float[])cb.Positions.Clone();
			return ncb;
		}

		/// <summary>
		/// Convert the BriveVik-Blend object to a Drawing-Blend object.
		/// </summary>
		/// <param name="cb">The BriveVik-Blend object to be converted.</param>
		/// <returns>The converted Drawing-Blend object.</returns>
		public static GDo.Drawing2D.Blend ToGDI(this LTDr2.Blend cb)
		{
			// Unlike FromGDI, a null blend is not checked here and throws NullReferenceException
			// on Factors.
			GDo.Drawing2D.Blend ncb = new GDo.Drawing2D.Blend();
			ncb.Factors = (float[])cb.Factors.Clone();
			ncb.Positions = (float[])cb.Positions.Clone();
			return ncb;
		}

		/// <summary>
		/// Convert the Drawing-Blend object to a BriveVik-Blend object.
		/// </summary>
		/// <param name="cb">The Drawing-Blend object to be converted or null.</param>
		/// <returns>The converted BriveVik-Blend object or null.</returns>
		public static LTDr2.Blend FromGDI(this GDo.Drawing2D.Blend cb)
		{
			if (cb == null)
				return null;
			LTDr2.Blend ncb = new LTDr2.Blend();
			ncb.Factors = (float[])cb.Factors.Clone();
			ncb.Positions = (float[])cb.Positions.Clone();
			return ncb;
		}

		/// <summary>
		/// Convert the BriveVik-Font object to a Drawing-Font object
		/// </summary>
		/// <param name="f">The BriveVik-Font object to be converted</param>
		/// <returns>The converted Drawing-Font object</returns>
		public static System.Drawing.Font ToGDI(this LtD.Font f, bool autodispose = true)
		{
			if (f == null)
				return null;
			// The native font is cached on the BriveVik font in the same way as pens and brushes.
			return (System.Drawing.Font)((CachedObject)f).GetCached(WFGraphics.CreateGDIPlusFontFromFont,
				typeof(WFGraphics), autodispose);
		}

		/// <summary>
		/// Convert the Drawing-Font object to a BriveVik-Font object.
		/// </summary>
		/// <param name="f">The Drawing-Font object to be converted.</param>
		/// <returns>The converted BriveVik-Font object.</returns>
		public static LtD.Font FromGDI(this GDo.Font f)
		{
			if (f == null)
				return null;
			// The native family object is stored next to its name so that ToGDI can return it
			// unchanged later.
			return new LtD.Font(
				new LtD.FontFamily(f.FontFamily.Name, f.FontFamily),
				f.Size, (LtD.FontStyle)f.Style, (LtD.GraphicsUnit)f.Unit,
				f.GdiCharSet, f.GdiVerticalFont);
		}

		/// <summary>
		/// Convert the BriveVik-FontFamily to a Drawing-FontFamily object.
		/// </summary>
		/// <param name="ff">The BriveVik-FontFamily to be converted.</param>
		/// <returns>The converted Drawing-FontFamily.</returns>
		public static GDo.FontFamily ToGDI(this LtD.FontFamily ff)
		{
			// A family known only by name is resolved through the font manager, as fonts are
			// (WFGraphics.CreateGDIPlusFontFromFont). A BriveVik family that then holds no native
			// GDI+ FontFamily cannot be converted, so this throws InvalidOperationException. Null
			// passes through as null.
			if (ff != null && ff.Native == null)
				WFFontManager.Instance.Resolve(ff);
			if (ff != null && !(ff.Native is GDo.FontFamily))
				throw new InvalidOperationException("20240909: FontFamily not set");
			return ff == null ? null : (GDo.FontFamily)ff.Native;
		}

		/// <summary>
		/// Convert the Drawing-FontFamily object to a BriveVik-FontFamily object.
		/// </summary>
		/// <param name="ff">The Drawing-FontFamily object to be converted.</param>
		/// <returns>The converted BriveVik-FontFamily object.</returns>
		public static LtD.FontFamily FromGDI(this GDo.FontFamily ff)
		{
			if (ff == null)
				return null;
			return new LtD.FontFamily(ff.Name, ff);
		}

		/// <summary>
		/// The passed BriveVik-Graphics object to a Drawing.Graphics object, or if the passed
		/// BriveVik-Graphics cannot be converted to the logic of System.Drawing; throw an exception.
		/// </summary>
		/// <param name="gr">The BriveVik-Graphics object to be converted.</param>
		/// <returns>The converted Drawing.Graphics object.</returns>
		public static GDo.Graphics ToGDI(this LtD.IGraphics gr)
		{
			if (gr == null)
				return null;
			// IGraphicsToGDI is checked before WFGraphics, so a WFGraphics that also implements it
			// uses its own ToGDI.
			var ga = gr as IGraphicsToGDI;
			if (ga != null)
				return ga.ToGDI();
			WFGraphics wgr = gr as WFGraphics;
			if (wgr != null)
				return wgr.GdiplusGraphics;
			// Every other IGraphics implementation throws ArgumentException.
			throw new ArgumentException("Objekt muss vom Typ WFGraphics sein oder IGraphicsToGDI implementieren.", nameof(gr));
		}

		/// <summary>
		/// If the BriveVik-Graphics object is a WFGraphics object, will return
		/// the underlying System.Drawing.Graphics<br />
		/// If the passed BriveVik-Graphics is an OptimizedGraphics object, will return
		/// the result of calling ToReadOnlyGDI of the inner graphics<br />
		/// If the passed BriveVik-Graphics object can be converted into a System.Drawing.Graphics
		/// object, these object will be returned.<br />
		/// Otherwise an exception is thrown.
		/// </summary>
		/// <param name="gr">The BriveVik-Graphics object to be converted to an Drawing-Graphics object.</param>
		/// <returns>The underlying System.Drawing.Graphics.</returns>
		public static GDo.Graphics ToReadOnlyGDI(this LtD.IGraphics gr)
		{
			var ng = gr as LT.Drawing.Optimization.OptimizedGraphics;
			// OptimizedGraphics is unwrapped recursively until a graphics that ToGDI can handle is
			// reached. Because gr is not null-checked first, a null goes on to ToGDI and returns
			// null.
			if (ng != null)
				return ng.InnerGraphics.ToReadOnlyGDI();
			return gr.ToGDI();
		}

		/// <summary>
		/// Convert the Drawing.Graphics to a BriveVik-Graphics.
		/// </summary>
		/// <param name="gr">The System.Drawing.Graphics object to be converted.</param>
		/// <returns>The converted BriveVik-Graphics object.</returns>
		public static LtD.IGraphics FromGDI(this GDo.Graphics gr)
		{
			if (gr == null)
				return null;
			return new WFGraphics(gr);
		}

		/// <summary>
		/// Convert the BriveVik-GraphicsContainer object to a Drawing-GraphicsContainer object
		/// </summary>
		/// <param name="gc">The Drawing-GraphicsContainer object to be converted or null.</param>
		/// <param name="autodispose">Indicates if the Drawing-GraphicsContainer should be disposed automatically.</param>
		/// <returns>The converted Drawing-GraphicsContainer object or null.</returns>
		public static System.Drawing.Drawing2D.GraphicsContainer ToGDI(this LTDr2.GraphicsContainer gc, bool autodispose = true)
		{
			if (gc == null)
				return null;
			return (GDo.Drawing2D.GraphicsContainer)((CachedObject)gc).GetCached(
				WFGraphics.CreateGDIPlusGraphicsContainerFromGraphicsContainer,
				typeof(WFGraphics), autodispose);
		}

		/// <summary>
		/// Convert the Drawing-GraphicsContainer object to a BriveVik-GraphicsContainer object.
		/// </summary>
		/// <param name="gc">The Drawing-GraphicsContainer object to be converted.</param>
		/// <returns>The converted BriveVik-GraphicsContainer object or null.</returns>
		public static LTDr2.GraphicsContainer FromGDI(this GDo.Drawing2D.GraphicsContainer gc)
		{
			if (gc == null)
				return null;
				// The GraphicsContainer cannot be directly created, need the following magic
				// Even better: It has an internal (hidden) member, that must be invoked to obtain the value
				Type tp = typeof(GDo.Drawing2D.GraphicsContainer);
				// GraphicsContainer has no public constructor and keeps its handle in the private
				// field nativeGraphicsContainer, so reflection is needed to read it. If the field
				// is not found, fi is null and GetValue throws.
				System.Reflection.FieldInfo fi = tp.GetField("nativeGraphicsContainer",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField);
				// The handle is narrowed to int. A value outside the Int32 range makes
				// Convert.ToInt32 throw OverflowException.
				return new LTDr2.GraphicsContainer(Convert.ToInt32(fi.GetValue(gc)));
		}

		/// <summary>
		/// Convert the BriveVik-GraphicsPath object to a Drawing-GraphicsPath object.
		/// </summary>
		/// <param name="gp">The BriveVik-GraphicsPath object to be converted.</param>
		/// <returns>The converted Drawing-GraphicsPath object or null.</returns>
		public static GDo.Drawing2D.GraphicsPath ToGDI(this LTDr2.IGraphicsPath gp)
		{
			if (gp == null)
				return null;
			// The cast throws InvalidCastException for any IGraphicsPath that is not a
			// WFGraphicsPath.
			return ((WFGraphicsPath)gp).GraphicsPath;
		}

		/// <summary>
		/// Convert the Drawing-GraphicsPath object to a BriveVik-GraphicsPath object.
		/// </summary>
		/// <param name="gp">The Drawing-GraphicsPath object to be converted.</param>
		/// <returns>The converted BriveVik-GraphicsPath object or null.</returns>
		public static LTDr2.IGraphicsPath FromGDI(this GDo.Drawing2D.GraphicsPath gp)
		{
			if (gp == null)
				return null;
			return new WFGraphicsPath(gp);
		}

		/// <summary>
		/// Convert the BriveVik-BitmapData object to a Drawing-BitmapData object
		/// </summary>
		/// <param name="bdin">The BriveVik-BitmapData object to be converted</param>
		/// <returns>The converted Drawing-BitmapData object</returns>
		public static GDo.Imaging.BitmapData ToGDI(this LTImg.BitmapData bdin)
		{
			if (bdin == null)
				return null;
			GDo.Imaging.BitmapData bdout = new GDo.Imaging.BitmapData();
			bdout.Height = bdin.Height;
			bdout.PixelFormat = (GDo.Imaging.PixelFormat)bdin.PixelFormat;
			bdout.Reserved = bdin.Reserved;
			// Scan0 is copied as the same pointer, so both objects refer to the same locked pixel
			// memory.
			bdout.Scan0 = bdin.Scan0;
			bdout.Stride = bdin.Stride;
			bdout.Width = bdin.Width;
			return bdout;
		}

		/// <summary>
		/// Convert the Drawing-BitmapData object to a BriveVik-BitmapData object.
		/// </summary>
		/// <param name="bdin">The Drawing-BitmapData object to be converted.</param>
		/// <returns>The converted BriveVik-BitmapData object.</returns>
		public static LTImg.BitmapData FromGDI(this GDo.Imaging.BitmapData bdin)
		{
			if (bdin == null)
				return null;
			LTImg.BitmapData bdout = new LTImg.BitmapData();
			bdout.Height = bdin.Height;
			bdout.PixelFormat = (LTImg.PixelFormat)bdin.PixelFormat;
			bdout.Reserved = bdin.Reserved;
			bdout.Scan0 = bdin.Scan0;
			bdout.Stride = bdin.Stride;
			bdout.Width = bdin.Width;
			return bdout;
		}

		/// <summary>
		/// Convert the BriveVik-StringFormat object to a Drawing-StringFormat object
		/// </summary>
		/// <param name="sfin">The BriveVik-StringFormat object to be converted</param>
		/// <returns>The converted Drawing-StringFormat object</returns>
		public static GDo.StringFormat ToGDI(this LtD.StringFormat sfin)
		{
			if (sfin == null)
				return null;
			GDo.StringFormat sfout;
			if (sfin.BaseType == LtD.StringFormatBaseType.GenericTypographic)
			{
				// A copy of GenericTypographic, so changing its flags does not alter a shared
				// instance (under Mono, GenericTypographic wraps libgdiplus's one shared format,
				// which the text boxes lay out their text with). This branch never passes
				// DigitSubstitutionLanguage.
				sfout = new GDo.StringFormat(GDo.StringFormat.GenericTypographic);
				sfout.FormatFlags = (GDo.StringFormatFlags)sfin.FormatFlags;
			}
			else
				sfout = new GDo.StringFormat((GDo.StringFormatFlags)sfin.FormatFlags, sfin.DigitSubstitutionLanguage);
			sfout.Alignment = (GDo.StringAlignment)sfin.Alignment;
			sfout.HotkeyPrefix = (GDo.Text.HotkeyPrefix)sfin.HotkeyPrefix;
			sfout.LineAlignment = (GDo.StringAlignment)sfin.LineAlignment;
			sfout.Trimming = (GDo.StringTrimming)sfin.Trimming;
			float tabo;
			float[] tabs = sfin.GetTabStops(out tabo);
			// Tab stops are set only when present, so the native default tab stops are kept
			// otherwise.
			if (tabs != null)
				sfout.SetTabStops(tabo, tabs);
			var chrng = sfin.GetMeasurableCharacterRanges();
			if (chrng != null)
				sfout.SetMeasurableCharacterRanges(sfin.GetMeasurableCharacterRanges().ToGDI());
			return sfout;
		}

		/// <summary>
		/// Convert the Drawing-StringFormat object to a BriveVik-StringFormat object.
		/// </summary>
		/// <param name="sfin">The Drawing-StringFormat object to be converted.</param>
		/// <returns>The converted BriveVik-StringFormat object.</returns>
		public static LtD.StringFormat FromGDI(this GDo.StringFormat sfin)
		{
			if (sfin == null)
				return null;
			LtD.StringFormat sfout =
				new LtD.StringFormat((LtD.StringFormatFlags)sfin.FormatFlags, sfin.DigitSubstitutionLanguage);
			sfout.Alignment = (LtD.StringAlignment)sfin.Alignment;
			sfout.HotkeyPrefix = (LtD.Text.HotkeyPrefix)sfin.HotkeyPrefix;
			sfout.LineAlignment = (LtD.StringAlignment)sfin.LineAlignment;
			sfout.Trimming = (LtD.StringTrimming)sfin.Trimming;
			// The tab offset is filled in by GetTabStops and is copied only when the stops are not
			// null.
			float tabo;
			float[] tabs = sfin.GetTabStops(out tabo);
			if (tabs != null)
				sfout.SetTabStops(tabo, tabs);
			return sfout;
		}

		/// <summary>
		/// Convert the BriveVik-CharacterRange object to a Drawing-CharacterRange object
		/// </summary>
		/// <param name="cr">The BriveVik-CharacterRange object to be converted.</param>
		/// <returns>The converted Drawing-CharacterRange object.</returns>
		public static GDo.CharacterRange ToGDI(this LtD.CharacterRange cr)
		{
			return new GDo.CharacterRange(cr.First, cr.Length);
		}

		/// <summary>
		/// Convert the BriveVik-CharacterRange array to a Drawing-CharacterRange array
		/// </summary>
		/// <param name="cr">Thr BriveVik-CharacterRange array to be converted or null.</param>
		/// <returns>The converted Drawing-CharacterRange array or null.</returns>
		public static GDo.CharacterRange[] ToGDI(this LtD.CharacterRange[] cr)
		{
			if (cr == null)
				return null;
			GDo.CharacterRange[] ngdi = new GDo.CharacterRange[cr.Length];
			for (int i = 0; i < cr.Length; i++)
				ngdi[i] = new GDo.CharacterRange(cr[i].First, cr[i].Length);
			return ngdi;
		}

		/// <summary>
		/// Convert the BriveVik-ImageAttributes object to a Drawing-ImageAttributes object
		/// </summary>
		/// <param name="ia">The BriveVik-ImageAttributes object to be converted</param>
		/// <param name="autodispose">Indicates if the Drawing-ImageAttributes should be disposed automatically.</param>
		/// <returns>The converted Drawing-ImageAttributes object or null</returns>
		public static GDo.Imaging.ImageAttributes ToGDI(this LtD.Imaging.ImageAttributes ia, bool autodispose = true)
		{
			if (ia == null)
				return null;
			return (GDo.Imaging.ImageAttributes)((CachedObject)ia).GetCached(
				WFGraphics.CreateGDIPlusImageAttributesFromImageAttributes,
				typeof(WFGraphics), autodispose);
		}

		/// <summary>
		/// Convert the Drawing-ImageAttributes object to a BriveVik-ImageAttributes object.
		/// </summary>
		/// <param name="ia">The Drawing-ImageAttributes object to be converted.</param>
		/// <returns>The converted BriveVik-ImageAttributes object or null.</returns>
		public static LtD.Imaging.ImageAttributes FromGDI(this GDo.Imaging.ImageAttributes ia)
		{
			if (ia == null)
				return null;
			// None of the native settings are copied. The result is always a fresh, default
			// ImageAttributes.
			LtD.Imaging.ImageAttributes iia = new LtD.Imaging.ImageAttributes();
			return iia;
		}

		/// <summary>
		/// Convert the BriveVik-ColorMatrix object to a Drawing-ColorMatrix object
		/// </summary>
		/// <param name="cm">The BriveVik-ColorMatrix object to be converted</param>
		/// <returns>The converted Drawing-ColorMatrix object or null or null.</returns>
		public static GDo.Imaging.ColorMatrix ToGDI(this LtD.Imaging.ColorMatrix cm)
		{
			if (cm == null)
				return null;
			// The matrix from GetMatrix is passed straight to the GDI+ constructor.
			GDo.Imaging.ColorMatrix gdicm = new GDo.Imaging.ColorMatrix(cm.GetMatrix());
			return gdicm;
		}

		/// <summary>
		/// Convert the BriveVik-ColorMap array to a Drawing-ColorMap array
		/// </summary>
		/// <param name="cm">The BriveVik-ColorMap array to be converted</param>
		/// <returns>The converted Drawing-ColorMap array or null</returns>
		public static GDo.Imaging.ColorMap[] ToGDI(this LtD.Imaging.ColorMap[] cm)
		{
			if (cm == null)
				return null;
			GDo.Imaging.ColorMap[] ncm = new GDo.Imaging.ColorMap[cm.Length];
			for (int i = 0; i < cm.Length; i++)
			{
				ncm[i] = new GDo.Imaging.ColorMap();
				ncm[i].OldColor = cm[i].OldColor.ToGDI();
				ncm[i].NewColor = cm[i].NewColor.ToGDI();
			}
			return ncm;
		}

		/// <summary>
		/// Convert the BriveVik-ImageFormat object to a Drawing-ImageFormat object.
		/// </summary>
		/// <param name="i">The BriveVik-ImageFormat object to be converted or null.</param>
		/// <returns>The converted Drawing-ImageFormat object or null.</returns>
		public static GDo.Imaging.ImageFormat ToGDI(this LtD.Imaging.ImageFormat i)
		{
			if (i != null)
				return new GDo.Imaging.ImageFormat(i.Guid);
			return null;
		}

		/// <summary>
		/// Convert the Drawing-ImageFormat object to a BriveVik-ImageFormat object.
		/// </summary>
		/// <param name="i">The Drawing-ImageFormat object to be converted.</param>
		/// <returns>The converted BriveVik-ImageFormat object.</returns>
		public static LtD.Imaging.ImageFormat FromGDI(this GDo.Imaging.ImageFormat i)
		{
			if (i != null)
				return new LtD.Imaging.ImageFormat(i.Guid);
			return null;
		}

		/// <summary>
		/// Convert the Drawing-ColorPalette object to a BriveVik-ColorPalette object.
		/// </summary>
		/// <param name="cp">The Drawing-ColorPalette object to be converted or null.</param>
		/// <returns>The converted BriveVik-ColorPalette object or null.</returns>
		public static LtD.Imaging.ColorPalette FromGDI(this GDo.Imaging.ColorPalette cp)
		{
			if (cp == null)
				return null;
			LtD.Imaging.ColorPalette ncp = new LtD.Imaging.ColorPalette();
			// Entries goes through the array conversion, so empty colors stay empty.
			ncp.Entries = cp.Entries.FromGDI();
			ncp.Flags = cp.Flags;
			return ncp;
		}

		/// <summary>
		/// Convert the BriveVik-PathData object to a Drawing-PathData object
		/// </summary>
		/// <param name="pd">The BriveVik-PathData object to be converted</param>
		/// <returns>The converted Drawing-PathData object</returns>
		public static GDo.Drawing2D.PathData ToGDI(this LtD.Drawing2D.PathData pd)
		{
			// A null PathData is not checked and throws NullReferenceException. Points and Types
			// are expected to have the same length, one type per point.
			GDo.Drawing2D.PathData ngdi = new GDo.Drawing2D.PathData();
			ngdi.Points = pd.Points.ToGDI();
			ngdi.Types = (byte[])pd.Types.Clone();
			return ngdi;
		}

		/// <summary>
		/// Convert the Drawing-PathData object to a BriveVik-PathData object.
		/// </summary>
		/// <param name="pd">The Drawing-PathData object to be converted.</param>
		/// <returns>The converted BriveVik-PathData object.</returns>
		public static LtD.Drawing2D.PathData FromGDI(this GDo.Drawing2D.PathData pd)
		{
			LtD.Drawing2D.PathData lt = new LtD.Drawing2D.PathData();
			lt.Points = pd.Points.FromGDI();
			lt.Types = (byte[])pd.Types.Clone();
			return lt;
		}

		/// <summary>
		/// Convert the BriveVik-Matrix object to a Drawing-Matrix object
		/// </summary>
		/// <param name="m">The BriveVik-Matrix object to be converted</param>
		/// <returns>The converted Drawing-Matrix object</returns>
		public static GDo.Drawing2D.Matrix ToGDI(this LTDr2.Matrix m)
		{
			if (m == null)
				return null;
			return new GDo.Drawing2D.Matrix(m.Elements[0],
				m.Elements[1], m.Elements[2],
				m.Elements[3], m.Elements[4],
				m.Elements[5]);
		}

		/// <summary>
		/// Convert the Drawing-Matrix object to a BriveVik-Matrix object.
		/// </summary>
		/// <param name="m">The Drawing-Matrix object to be converted.</param>
		/// <returns>The converted BriveVik-Matrix object.</returns>
		public static LTDr2.Matrix FromGDI(this GDo.Drawing2D.Matrix m)
		{
			if (m == null)
				return null;
			return new LTDr2.Matrix(m.Elements[0],
				m.Elements[1], m.Elements[2],
				m.Elements[3], m.Elements[4],
				m.Elements[5]);
		}

		/// <summary>
		/// Convert the Drawing-RegionData object to a BriveVik-RegionData object.
		/// </summary>
		/// <param name="r">The Drawing-RegionData object to be converted.</param>
		/// <returns>The converted BriveVik-RegionData object or null.</returns>
		public static LTDr2.RegionData FromGDI(this GDo.Drawing2D.RegionData r)
		{
			if (r == null)
				return null;
			LTDr2.RegionData rd = new LTDr2.RegionData();
			// The data array is assigned by reference and is not cloned.
			rd.Data = r.Data;
			return rd;
		}

		/// <summary>
		/// Convert the BriveVik-CustomLineCap object to a Drawing-CustomLineCap object
		/// </summary>
		/// <param name="clc">The BriveVik-CustomLineCap object to be converted</param>
		/// <returns>The converted Drawing-CustomLineCap object</returns>
		public static GDo.Drawing2D.CustomLineCap ToGDI(this LTDr2.CustomLineCap clc)
		{
			if (clc == null)
				return null;
			GDo.Drawing2D.CustomLineCap nclc;
			if (clc is LTDr2.AdjustableArrowCap)
			{
				var ala = clc as LTDr2.AdjustableArrowCap;
				// An arrow cap is rebuilt from its width, height and fill, then MiddleInset is
				// set, since the constructor does not take it.
				nclc = new GDo.Drawing2D.AdjustableArrowCap(ala.Width, ala.Height, ala.Filled);
				(nclc as GDo.Drawing2D.AdjustableArrowCap).MiddleInset = ala.MiddleInset;
			}
			else
				nclc = new GDo.Drawing2D.CustomLineCap(clc.FillPath?.ToGDI(), clc.StrokePath?.ToGDI(), (GDo.Drawing2D.LineCap)clc.BaseCap);
			return nclc;
		}

		/// <summary>
		/// Convert the Drawing-CustomLineCap object to a BriveVik-CustomLineCap object.
		/// </summary>
		/// <param name="clc">The Drawing-CustomLineCap object to be converted.</param>
		/// <returns>The converted BriveVik-CustomLineCap object.</returns>
		public static LTDr2.CustomLineCap FromGDI(this GDo.Drawing2D.CustomLineCap clc)
		{
			if (clc == null)
				return null;
			LTDr2.CustomLineCap nclc;
			if (clc is GDo.Drawing2D.AdjustableArrowCap)
			{
				var ala = clc as GDo.Drawing2D.AdjustableArrowCap;
				nclc = new LTDr2.AdjustableArrowCap(ala.Width, ala.Height, ala.Filled);
				(nclc as LTDr2.AdjustableArrowCap).MiddleInset = ala.MiddleInset;
			}
			else
			{
				// The pen and brush converters reach this through CustomEndCap and CustomStartCap,
				// so a pen with a plain custom cap cannot be converted back.
				nclc = new LTDr2.CustomLineCap(null, null, (LTDr2.LineCap)clc.BaseCap);
				// Only AdjustableArrowCap converts back. Any other CustomLineCap always throws
				// NotSupportedException.
				throw new NotSupportedException();
			}
			return nclc;
		}
		#endregion

		#region imaging
		/// <summary>
		/// Convert the BriveVik-Image to a Drawing-Image object or null, if there
		/// is no Drawing-Image to convert.
		/// </summary>
		/// <param name="i">The BriveVik-Image object to convert or null.</param>
		/// <returns>The converted Drawing-Image object or null.</returns>
		public static GDo.Image ToGDI(this LtD.IImage i)
		{
			// Only WFImage instances carry a native image. Any other IImage implementation, and
			// null, both give null instead of an exception.
			return (i as WFImage)?.Image;
		}

		/// <summary>
		/// Convert the Drawing-Image object to a BriveVik-Image object.
		/// </summary>
		/// <param name="i">The Drawing-Image object to be converted or null</param>
		/// <returns>The converted BriveVik-Image object or null.</returns>
		public static LtD.IImage FromGDI(this GDo.Image i)
		{
			if (i == null)
				return null;
			WFImage rimg = null;
			if (i is GDo.Bitmap)
				rimg = new WFBitmap(i as GDo.Bitmap);
			else if (i is GDo.Imaging.Metafile)
				rimg = new WFMetafile(i as GDo.Imaging.Metafile);
			// Images that are neither Bitmap nor Metafile give null, so callers cannot tell them
			// apart from a null input.
			return rimg;
		}

		/// <summary>
		/// Returns the Drawing-Image representation of the passed object or null
		/// if the passed object is not convertible.
		/// </summary>
		/// <param name="o">The value to check if it's an BriveVik-Image or Drawing-Image object.</param>
		/// <returns>The passed value as or converted to a Drawing-Image object; or null</returns>
		public static GDo.Image AsImage(this object o)
		{
			if (o is GDo.Image)
				return o as GDo.Image;
			if (o is LtD.IImage)
				return (o as LtD.IImage).ToGDI();
			return null;
		}
		/// <summary>
		/// Returns the BriveVik-Image representation of the passed object or null
		/// if the passed object is not convertible.
		/// </summary>
		/// <param name="o">The value to check if it's an BriveVik-Image or Drawing-Image object.</param>
		/// <returns>The passed value as or converted to a BriveVik-Image object; or null</returns>
		public static LtD.IImage AsIImage(this object o)
		{
			// A native image is wrapped in a new object on every call, so repeated calls never
			// return the same instance.
			if (o is GDo.Image)
				return (o as GDo.Image).FromGDI();
			if (o is LtD.IImage)
				return o as LtD.IImage;
			return null;
		}
		/// <summary>
		/// Convert the BriveVik-Metafile object to a Drawing-Metafile object
		/// </summary>
		/// <param name="i">The BriveVik-Metafile object to be converted</param>
		/// <returns>The converted Drawing-Metafile object</returns>
		public static GDo.Imaging.Metafile ToGDI(this LTImg.IMetafile i)
		{
			// Only a WFMetafile carries a native metafile. Other implementations and null give
			// null.
			return (i as WFMetafile)?.Metafile;
		}

		/// <summary>
		/// Convert the Drawing-Metafile object to a BriveVik-Metafile object.
		/// </summary>
		/// <param name="i">The Drawing-Metafile object to be converted.</param>
		/// <returns>The converted BriveVik-Metafile object.</returns>
		public static LTImg.IMetafile FromGDI(this GDo.Imaging.Metafile i)
		{
			if (i == null)
				return null;
			return new WFMetafile(i);
		}
		/// <summary>
		/// Convert the BriveVik-Bitmap object to a Drawing-Bitmap object
		/// </summary>
		/// <param name="i">The BriveVik-Bitmap object to be converted</param>
		/// <returns>The converted Drawing-Bitmap object</returns>
		public static GDo.Bitmap ToGDI(this LtD.IBitmap i)
		{
			// Only a WFBitmap carries a native bitmap. Other implementations and null give null.
			return (i as WFBitmap)?.Bitmap;
		}

		/// <summary>
		/// Convert the Drawing-Bitmap object to a BriveVik-Bitmap object.
		/// </summary>
		/// <param name="i">The Drawing-Bitmap object to be converted.</param>
		/// <returns>The converted BriveVik-Bitmap object.</returns>
		public static LtD.IBitmap FromGDI(this GDo.Bitmap i)
		{
			if (i == null)
				return null;
			return new WFBitmap(i);
		}

		/// <summary>
		/// Convert the BriveVik-Icon object to a Drawing-Icon object
		/// </summary>
		/// <param name="i">The BriveVik-Icon object to be converted</param>
		/// <returns>The converted Drawing-Icon object</returns>
		public static GDo.Icon ToGDI(this LtD.IIcon i)
		{
			// Only a WFIcon carries a native icon. Other implementations and null give null.
			return (i as WFIcon)?.Icon;
		}

		/// <summary>
		/// Convert the Drawing-Icon object to a BriveVik-Icon object.
		/// </summary>
		/// <param name="i">The Drawing-Icon object to be converted.</param>
		/// <returns>The converted BriveVik-Icon object.</returns>
		public static LtD.IIcon FromGDI(this GDo.Icon i)
		{
			if (i == null)
				return null;
			return new WFIcon(i);
		}

		/// <summary>
		/// Convert the BriveVik-Region object to a Drawing-Region object
		/// </summary>
		/// <param name="r">The BriveVik-Region object to be converted</param>
		/// <returns>The converted Drawing-Region object</returns>
		public static GDo.Region ToGDI(this LtD.IRegion r)
		{
			// Only a WFRegion carries a native region. Other implementations and null give null.
			return (r as WFRegion)?.Region;
		}

		/// <summary>
		/// Convert the Drawing-Region object to a BriveVik-Region object.
		/// </summary>
		/// <param name="r">The Drawing-Region object to be converted.</param>
		/// <returns>The converted BriveVik-Region object or null.</returns>
		public static LtD.IRegion FromGDI(this GDo.Region r)
		{
			if (r == null)
				return null;
			return new WFRegion(r);
		}

		/// <summary>
		/// Convert the Drawing-Region array to a BriveVik-Region array.
		/// </summary>
		/// <param name="rgns">The Drawing-Region array to be converted.</param>
		/// <returns>The converted BriveVik-Region array or null.</returns>
		public static LtD.IRegion[] FromGDI(this GDo.Region[] rgns)
		{
			if (rgns == null)
				return null;
			// Every element is wrapped, nulls included, so a null entry becomes a WFRegion around
			// a null region rather than a null element.
			WFRegion[] rgn = new WFRegion[rgns.Length];
			for (int i = 0; i < rgns.Length; i++)
				rgn[i] = new WFRegion(rgns[i]);
			return rgn;
		}

		/// <summary>
		/// Convert the BriveVik-PropertyItem object to a Drawing-PropertyItem object
		/// </summary>
		/// <param name="pi">The BriveVik-PropertyItem object to be converted</param>
		/// <returns>The converted Drawing-PropertyItem object</returns>
		public static GDo.Imaging.PropertyItem ToGDI(this LTImg.PropertyItem pi)
		{
			if (pi == null)
				return null;
			// PropertyItem only has an internal parameterless constructor
			Type tgpi = typeof(GDo.Imaging.PropertyItem);
			// GDI+ PropertyItem only offers a non-public parameterless constructor, so it is
			// looked up and invoked through reflection.
			System.Reflection.ConstructorInfo pifi = tgpi.GetConstructor(
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
				null, System.Reflection.CallingConventions.HasThis, Type.EmptyTypes, null);
			GDo.Imaging.PropertyItem fpi = pifi.Invoke(new Object[]{ }) as GDo.Imaging.PropertyItem;
			fpi.Id = pi.Id;
			// Len is copied as given and is not recomputed from Value.Length, so a BriveVik item
			// whose Len disagrees with its Value passes the mismatch on.
			fpi.Len = pi.Len;
			fpi.Type = pi.Type;
			// The byte array is cloned so the native item and the source item never share the same
			// buffer. A null Value throws NullReferenceException.
			fpi.Value = (byte[])pi.Value.Clone();
			return fpi;
		}

		/// <summary>
		/// Convert the Drawing-PropertyItem object to a BriveVik-PropertyItem object.
		/// </summary>
		/// <param name="pi">The Drawing-PropertyItem object to be converted.</param>
		/// <returns>The converted BriveVik-PropertyItem object.</returns>
		public static LTImg.PropertyItem FromGDI(this GDo.Imaging.PropertyItem pi)
		{
			if (pi == null)
				return null;
			LTImg.PropertyItem lpi = new LTImg.PropertyItem();
			lpi.Id = pi.Id;
			lpi.Len = pi.Len;
			lpi.Type = pi.Type;
			lpi.Value = (byte[])pi.Value.Clone();
			return lpi;
		}

		/// <summary>
		/// Convert the Drawing-PropertyItem object array to a BriveVik-PropertyItem object array.
		/// </summary>
		/// <param name="pi">The Drawing-PropertyItem object array to be converted.</param>
		/// <returns>The converted BriveVik-PropertyItem object array.</returns>
		public static LTImg.PropertyItem[] FromGDI(this GDo.Imaging.PropertyItem[] pi)
		{
			if (pi == null)
				return null;
			LTImg.PropertyItem[] propertyItems = new LtD.Imaging.PropertyItem[pi.Length];
			for (int i = 0; i < pi.Length; i++)
				propertyItems[i] = pi[i].FromGDI();
			return propertyItems;
		}

		/// <summary>
		/// Convert the BriveVik-FrameDimension object to a Drawing-FrameDimension object
		/// </summary>
		/// <param name="fd">The BriveVik-FrameDimension object to be converted</param>
		/// <returns>The converted Drawing-FrameDimension object</returns>
		public static GDo.Imaging.FrameDimension ToGDI(this LTImg.FrameDimension fd)
		{
			// A null FrameDimension throws NullReferenceException. The Guid alone identifies the
			// dimension.
			return new GDo.Imaging.FrameDimension(fd.Guid);
		}

		/// <summary>
		/// Convert the Drawing-FrameDimension object to a BriveVik-FrameDimension object.
		/// </summary>
		/// <param name="fd">The Drawing-FrameDimension object to be converted.</param>
		/// <returns>The converted BriveVik-FrameDimension object.</returns>
		public static LTImg.FrameDimension FromGDI(this GDo.Imaging.FrameDimension fd)
		{
			return new LTImg.FrameDimension(fd.Guid);
		}

		/// <summary>
		/// Convert the Drawing-MetaHeader object to a BriveVik-MetaHeader object.
		/// </summary>
		/// <param name="mh">The Drawing-MetaHeader object to be converted.</param>
		/// <returns>The converted BriveVik-MetaHeader object.</returns>
		public static LTImg.MetaHeader FromGDI(this GDo.Imaging.MetaHeader mh)
		{
			LTImg.MetaHeader lm = new LTImg.MetaHeader();
			lm.Type = mh.Type;
			lm.HeaderSize = mh.HeaderSize;
			lm.Version = mh.Version;
			lm.Size = mh.Size;
			lm.NoObjects = mh.NoObjects;
			lm.MaxRecord = mh.MaxRecord;
			lm.NoParameters = mh.NoParameters;
			return lm;
		}
		#endregion
	}
}
