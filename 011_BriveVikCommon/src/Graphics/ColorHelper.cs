/*
 * Converts between colour values and hex strings, and classifies brushes against a flag set of
 * allowed brush kinds.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using System.Globalization;

namespace BriveVik.Common.Graphics
{
	public static class ColorHelper
	{
		public static Color ConvertStringToColor(string s)
		{
			return Color.FromArgb(ConvertStringToARGB(s));
		}
		/// <summary>
		/// Accepts only "#RRGGBB" or "#AARRGGBB" in hex; six digits get full opacity, e.g.
		/// "#FF0000" gives 0xFFFF0000. Any other input yields the transparent colour's value, and
		/// null throws when Length is read.
		/// </summary>
		public static int ConvertStringToARGB(string s)
		{
			uint i = 0;
			if (s.Length == 9 || s.Length == 7)
			{
				if (s.StartsWith("#"))
				{
					s = s.Remove(0, 1);
					if (UInt32.TryParse(s,
						NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture, out i))
					{
						if (s.Length == 6) //Opacity sonst ganz durchsichtig
						{
							return (int)i | (255 << 24);
						}
						return (int)i;
					}
				}
			}
			return Color.Transparent.ToArgb();
		}
		/// <summary>
		/// Returns false for null or for any result equal to the transparent value, so a string
		/// that itself encodes that value is also reported as failing.
		/// </summary>
		public static bool ConvertStringToARGB(string s, out int argb)
		{
			argb = Color.Transparent.ToArgb();
			if (s == null)
			{
				return false;
			}
			argb = ConvertStringToARGB(s);
			if (argb == Color.Transparent.ToArgb())
			{
				return false;
			}
			return true;
		}
		public static string ConvertColorToString(Color c)
		{
			return BriveVik.Common.TypeConverter.ColorRGBTypeConverter.ColorToString(c);
		}

		public static string ConvertColorToRGBString(Color c)
		{
			return ColorTranslator.ToHtml(c);
		}
	}

	/// <summary>
	/// Bit flags for allowed brush kinds; the aliases below reuse the same numbers, so several
	/// names share one value, and Standard is 1 + 2 + 8 = 11.
	/// </summary>
	[Flags]
	public enum BrushTypes
	{
		None = 0,
		SolidOpaqueBrush=1,
		SolidTransparentBrush=2,
		TextureBrush=4,
		HatchBrush=8,
		GradientBrush=16,
		PathGradientBrush=32,
		AllSolidBrushes=SolidOpaqueBrush+SolidTransparentBrush,
		AllBrushTypes=SolidOpaqueBrush+SolidTransparentBrush+TextureBrush+HatchBrush+GradientBrush+PathGradientBrush,

		// Other names the callers use for the values above.
		Null=None,
		Empty=None,
		Solid=SolidOpaqueBrush,
		SolidBrush=SolidOpaqueBrush,
		Color=SolidOpaqueBrush,
		PlaneColor=SolidOpaqueBrush,
		NamedColor=SolidOpaqueBrush,
		SolidRectangle=SolidOpaqueBrush,
		Transparent=SolidTransparentBrush,
		SolidBrushes=AllSolidBrushes,
		TransparentBrushSelector=AllSolidBrushes,
		Texture=TextureBrush,
		HatchBrushes=HatchBrush,
		All=AllBrushTypes,
		AlleTypen=AllBrushTypes,
		All_KnownTypes=AllBrushTypes,
		AnyValid=AllBrushTypes,
		Irgendwas=AllBrushTypes,
		AllInternal=AllBrushTypes,
		// Plain colours and hatches; gradients and textures are added by the caller where wanted.
		Standard=AllSolidBrushes+HatchBrush,
	}

	public static class BrushTypesHelper
	{
		/// <summary>
		/// A null brush matches any filter. Texture and hatch brushes need their own flag; path
		/// gradients need PathGradientBrush while linear and radial gradients need GradientBrush,
		/// so Standard rejects every gradient.
		/// </summary>
		public static bool Matches(Brush b, BrushTypes bt)
		{
			if (b == null)
			{
				return true;
			}
			if (b is TextureBrush || b is Brushes.TextureBrushEx)
			{
				return (bt & BrushTypes.TextureBrush)==BrushTypes.TextureBrush;
			}
			if (b is Brushes.WideHatchBrush || b is BriveVik.Drawing.Drawing2D.HatchBrush)
			{
				return (bt & BrushTypes.HatchBrush)==BrushTypes.HatchBrush;
			}
			if (b is BriveVik.Drawing.Drawing2D.LinearGradientBrush || 
				b is BriveVik.Drawing.Drawing2D.PathGradientBrush ||
				b is BriveVik.Common.Graphics.Brushes.RadialGradientBrush)
			{
				BrushTypes flag = b is BriveVik.Drawing.Drawing2D.PathGradientBrush ? BrushTypes.PathGradientBrush : BrushTypes.GradientBrush;
				return (bt & flag) == flag;
			}
			if (b is BriveVik.Drawing.SolidBrush)
			{
                // An opaque solid brush passes when either solid flag is set, but a partly
                // transparent one needs SolidTransparentBrush.
                if (((BriveVik.Drawing.SolidBrush)b).Color.A == 255)
				{
					return (bt & BrushTypes.AllSolidBrushes) != 0;
				}
				else
				{
					return (bt & BrushTypes.SolidTransparentBrush) == BrushTypes.SolidTransparentBrush;
				}
			}
			// Brush types not tested above throw rather than match.
			throw new Exception("Unknown Brush Type:" + b.GetType());
		}
	}
}
