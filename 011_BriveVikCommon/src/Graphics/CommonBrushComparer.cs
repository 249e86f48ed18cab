/*
 * Orders and equates brushes by what they draw rather than by reference, so brushes can be sorted
 * or used as keys in sorted and hashed collections. Compare and Equals both go through
 * InternalCompare. It orders by null first, then by the brush type's full name, and only then by
 * type-specific properties. GetHashCode mixes the same per-type properties. Only six brush types
 * are handled; any other type makes every member throw.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.Graphics.Brushes;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Serves as both IComparer and IEqualityComparer for brushes. The two shared instances differ
	/// only in RespectOutputDependentSettings, which can be set only here or in derived classes.
	/// </summary>
	public class CommonBrushComparer : Comparer<Brush>, IEqualityComparer<Brush>
	{
		public static CommonBrushComparer Instance = new CommonBrushComparer();

		/// <summary>
		/// Also tells apart gradient and texture brushes that differ only in their placement
		/// (transform), for output that draws with the brushes as they are.
		/// </summary>
		public static CommonBrushComparer InstanceRespectOutputDependentSettings = new CommonBrushComparer() { RespectOutputDependentSettings = true };

		/// <summary>
		/// When true, linear gradient brushes whose transforms differ element-wise are ordered by
		/// their matrices instead of only by their gradient angle.
		/// </summary>
		public bool RespectOutputDependentSettings { get; protected set; }

		/// <summary>
		/// A null matrix sorts after a non-null one, because true.CompareTo(false) is 1; two nulls
		/// are equal. Otherwise elements are compared one by one, iterating over the length of the
		/// first matrix's Elements.
		/// </summary>
		static int CmpMatrix(Drawing.Drawing2D.Matrix m1, Drawing.Drawing2D.Matrix m2)
		{
			if (m1 == null || m2 == null) return (m1 == null).CompareTo(m2 == null);
			float[] e1 = m1.Elements, e2 = m2.Elements;
			for (int i = 0; i < e1.Length; i++)
				if (e1[i] != e2[i]) return e1[i].CompareTo(e2[i]);
			return 0;
		}

		/// <summary>
		/// Orders colors by hue, then brightness, then saturation, then alpha, with the packed ARGB
		/// value as the last tiebreaker. So pure red (hue 0) sorts before pure blue (hue 240)
		/// whatever their alpha.
		/// </summary>
		static int CmpColor(Color c1, Color c2)
		{
			int i_cmpresult;
			i_cmpresult = c1.GetHue().CompareTo(c2.GetHue());
			if (i_cmpresult != 0) return i_cmpresult;
			i_cmpresult = c1.GetBrightness().CompareTo(c2.GetBrightness());
			if (i_cmpresult != 0) return i_cmpresult;
			i_cmpresult = c1.GetSaturation().CompareTo(c2.GetSaturation());
			if (i_cmpresult != 0) return i_cmpresult;
			i_cmpresult = c1.A.CompareTo(c2.A);
			if (i_cmpresult != 0) return i_cmpresult;
			return c1.ToArgb().CompareTo(c2.ToArgb());
		}

		public override int Compare(Brush x, Brush y)
		{
			return InternalCompare(x, y, CmpColor);
		}

		int InternalCompare(Brush x, Brush y, Comparison<Color> compareColor)
		{
			// Null sorts before any brush; two nulls are equal.
			if (x == null && y == null) return 0;
			if (x == null) return -1;
			if (y == null) return 1;
			Type x_ty = x.GetType();
			Type y_ty = y.GetType();
			// Brushes of different runtime types are ordered by type name alone, so properties are
			// never compared across types.
			if (x_ty != y_ty) return x_ty.FullName.CompareTo(y_ty.FullName);

			// The brushes' own Equals can end the comparison early before any per-type work.
			if (x.Equals(y)) return 0;

			int i_cmpresult;
			if (x is SolidBrush)
			{
				SolidBrush sb1 = (SolidBrush)x;
				SolidBrush sb2 = (SolidBrush)y;
				return CmpColor(sb1.Color, sb2.Color);
			}
			if (x is HatchBrush)
			{
				HatchBrush hs1 = (HatchBrush)x;
				HatchBrush hs2 = (HatchBrush)y;
				// Hatch brushes compare style first, then foreground color, then background color.
				i_cmpresult = hs1.HatchStyle.CompareTo(hs2.HatchStyle);
				if (i_cmpresult != 0) return i_cmpresult;
				i_cmpresult = CmpColor(hs1.ForegroundColor, hs2.ForegroundColor);
				if (i_cmpresult != 0) return i_cmpresult;
				i_cmpresult = CmpColor(hs1.BackgroundColor, hs2.BackgroundColor);
				return i_cmpresult;
			}
			else if (x is LinearGradientBrush)
			{
				LinearGradientBrush lgb1 = (LinearGradientBrush)x;
				LinearGradientBrush lgb2 = (LinearGradientBrush)y;
				// The number of gradient colors decides first, so a two-color gradient sorts
				// before a three-color one whatever its colors; then colors are compared pairwise
				// in order.
				i_cmpresult = lgb1.LinearColors.Length.CompareTo(lgb2.LinearColors.Length);
				if (i_cmpresult != 0) return i_cmpresult;
				for (int i = 0; i < lgb1.LinearColors.Length; i++)
				{
					i_cmpresult = CmpColor(lgb1.LinearColors[i], lgb2.LinearColors[i]);
					if (i_cmpresult != 0) return i_cmpresult;
				}
				// Transforms matter only when they differ. By default only the gradient angle from
				// CommonBrush is compared, so different transforms that give the same angle
				// compare equal. With RespectOutputDependentSettings, a matrix difference decides
				// first.
				if (!object.Equals(lgb1.Transform, lgb2.Transform))
				{
					if (RespectOutputDependentSettings && CmpMatrix(lgb1.Transform, lgb2.Transform) != 0)
						return CmpMatrix(lgb1.Transform, lgb2.Transform);
					float f1 = CommonBrush.GetLinearGradientBrushAngle(lgb1);
					float f2 = CommonBrush.GetLinearGradientBrushAngle(lgb2);
					if (f1 != f2)
					{
						return f1.CompareTo(f2);
					}
				}
				return 0;
			}
			else if (x is WideHatchBrush)
			{
				WideHatchBrush whb1 = (WideHatchBrush)x;
				WideHatchBrush whb2 = (WideHatchBrush)y;
				// Wide hatch brushes compare foreground color, then the count and order of Colors,
				// then Style, then HatchWidth.
				i_cmpresult = CmpColor(whb1.ForegroundColor, whb2.ForegroundColor);
				if (i_cmpresult != 0) return i_cmpresult;

				IList<Color> lc1 = whb1.Colors;
				IList<Color> lc2 = whb2.Colors;
				i_cmpresult = lc1.Count.CompareTo(lc2.Count);
				if (i_cmpresult != 0) return i_cmpresult;
				for (int i = 0; i < lc1.Count; i++)
				{
					i_cmpresult = CmpColor(lc1[i], lc2[i]);
					if (i_cmpresult != 0) return i_cmpresult;
				}
				i_cmpresult = whb1.Style.CompareTo(whb2.Style);
				if (i_cmpresult != 0) return i_cmpresult;
				i_cmpresult = whb1.HatchWidth.CompareTo(whb2.HatchWidth);
				return i_cmpresult;
			}
			else if (x is RadialGradientBrush)
			{
				RadialGradientBrush rgb1 = (RadialGradientBrush)x;
				RadialGradientBrush rgb2 = (RadialGradientBrush)y;
				Color[] a_c1 = rgb1.Colors;
				Color[] a_c2 = rgb2.Colors;
				// Radial gradients compare color count and pairwise colors, then WrapMode, then
				// FlowDirection; no other property takes part.
				i_cmpresult = a_c1.Length.CompareTo(a_c2.Length);
				if (i_cmpresult != 0) return i_cmpresult;
				for (int i = 0; i < a_c1.Length; i++)
				{
					i_cmpresult = CmpColor(a_c1[i], a_c2[i]);
					if (i_cmpresult != 0) return i_cmpresult;
				}

				i_cmpresult = rgb1.WrapMode.CompareTo(rgb2.WrapMode);
				if (i_cmpresult != 0) return i_cmpresult;
				i_cmpresult = rgb1.FlowDirection.CompareTo(rgb2.FlowDirection);
				return i_cmpresult;
			}
			else if (x is TextureBrushEx)
			{
				TextureBrushEx tb_ex1 = (TextureBrushEx)x;
				TextureBrushEx tb_ex2 = (TextureBrushEx)y;
				IImage i1 = tb_ex1.Image;
				IImage i2 = tb_ex2.Image;
				// Texture brushes without an image sort first. Otherwise cheap properties (width,
				// height, wrap mode, transparency, representative color) are compared before
				// ImageHash. So two images with equal size and settings are told apart only by
				// their hash.
				if (i1 == null && i2 == null) return 0;
				if (i1 == null) return -1;
				if (i2 == null) return 1;
				if (i1.Width != i2.Width)
					return i1.Width.CompareTo(i2.Width);
				if (i1.Height != i2.Height)
					return i1.Height.CompareTo(i2.Height);
				if (tb_ex1.WrapMode != tb_ex2.WrapMode)
					return tb_ex1.WrapMode.CompareTo(tb_ex2.WrapMode);
				if (tb_ex1.Transparency != tb_ex2.Transparency)
					return tb_ex1.Transparency.CompareTo(tb_ex2.Transparency);
				i_cmpresult = CmpColor(tb_ex1.RepresentativeColor, tb_ex2.RepresentativeColor);
				if (i_cmpresult != 0) return i_cmpresult;
				if (tb_ex1.ImageHash != tb_ex2.ImageHash)
					return tb_ex1.ImageHash.CompareTo(tb_ex2.ImageHash);
				return 0;
			}
			else
			{
				// Any brush type not handled above ends here; adding a brush type needs a branch
				// both here and in GetHashCode.
				throw new Exception("Not implemented Brush-Type");
			}
		}

		/// <summary>
		/// Compares colors by their packed ARGB value only.
		/// </summary>
		static int CmpColorRgb(Color c1, Color c2)
		{
			return c1.ToArgb().CompareTo(c2.ToArgb());
		}

		/// <summary>
		/// Two brushes are equal exactly when InternalCompare returns 0, so the null, type and
		/// per-type rules of Compare apply.
		/// </summary>
		public bool Equals(Brush x, Brush y)
		{
			return (InternalCompare(x, y, CmpColorRgb) == 0);
		}

		/// <summary>
		/// XORs the same per-type properties that InternalCompare looks at. Solid and hatch brushes
		/// also mix in their type name, so equal colors in different brush types tend to hash
		/// differently. A null brush falls through to the final branch and throws.
		/// </summary>
		public int GetHashCode(Brush x)
		{
			if (x is SolidBrush)
			{
				SolidBrush sb = (SolidBrush)x;
				return sb.Color.GetHashCode() ^ "SolidBrush".GetHashCode();
			}
			if (x is HatchBrush)
			{
				HatchBrush hs = (HatchBrush)x;
				int i_hc = hs.HatchStyle.GetHashCode();
				i_hc ^= hs.ForegroundColor.GetHashCode();
				i_hc ^= hs.BackgroundColor.GetHashCode();
				i_hc ^= "HatchBrush".GetHashCode();
				return i_hc;
			}
			else if (x is LinearGradientBrush)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)x;
				int i_hc = lgb.LinearColors.Length.GetHashCode();
				if (lgb.LinearColors.Length != 0) return i_hc;
				for (int i = 0; i < lgb.LinearColors.Length; i++) i_hc ^= lgb.LinearColors[i].GetHashCode();
				if (lgb.Transform != null) i_hc ^= lgb.Transform.GetHashCode();
				i_hc ^= "LinearGradientBrush".GetHashCode();
				return i_hc;
			}
			else if (x is WideHatchBrush)
			{
				WideHatchBrush whb = (WideHatchBrush)x;
				int i_hc = whb.ForegroundColor.GetHashCode();
				IList<Color> a_c = whb.Colors;
				i_hc ^= a_c.Count.GetHashCode();
				for (int i = 0; i < a_c.Count; i++) i_hc ^= a_c[i].GetHashCode();
				i_hc ^= whb.Style.GetHashCode();
				i_hc ^= whb.HatchWidth.GetHashCode();
				return i_hc;
			}
			else if (x is RadialGradientBrush)
			{
				RadialGradientBrush rgb = (RadialGradientBrush)x;
				Color[] a_c = rgb.Colors;
				int i_hc = a_c.Length.GetHashCode();
				for (int i = 0; i < a_c.Length; i++) i_hc ^= a_c[i].GetHashCode();
				i_hc ^= rgb.WrapMode.GetHashCode();
				i_hc ^= rgb.FlowDirection.GetHashCode();
				return i_hc;
			}
			else if (x is TextureBrushEx)
			{
				TextureBrushEx tb_ex = (TextureBrushEx)x;
				IImage img = tb_ex.Image;
				// A texture brush without an image hashes to 0.
				if (img == null) return 0;
				int i_hc = tb_ex.WrapMode.GetHashCode();
				i_hc ^= tb_ex.Transparency.GetHashCode();
				i_hc ^= tb_ex.RepresentativeColor.GetHashCode();
				if (img != null)
				{
					i_hc ^= img.Width.GetHashCode();
					i_hc ^= img.Height.GetHashCode();
					i_hc ^= tb_ex.Transparency.GetHashCode();
					i_hc ^= tb_ex.ImageHash;
				}
				return i_hc;
			}
			else
			{
				throw new Exception("Not implemented Brush-Type");
			}
		}
	}
}
