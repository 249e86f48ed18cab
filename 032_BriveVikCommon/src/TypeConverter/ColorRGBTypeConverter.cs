/*
 * Converts colors to and from hex text for property editing. When reading, the no-color resource
 * text and the HTML form of Transparent both give Color.Transparent. Other text is parsed as an
 * HTML color, and strings of six characters or fewer are made opaque. When writing, any color with
 * alpha 0 becomes the no-color text, and every other color becomes hex digits.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Drawing;
using Res = BriveVik.Common.Properties.Resources;

namespace BriveVik.Common.TypeConverter
{
	public class ColorRGBTypeConverter : System.ComponentModel.StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		private static string s_htmlTransparent = ColorTranslator.ToHtml(Color.Transparent);

		public static Color ColorFromString(string s)
		{
			Color c = ColorTranslator.FromHtml(s);

			//HTML-Farben werden ohne Alpha behandelt. Die Farbe gilt
			//als nicht transparent.
			if (s.Length <= 6)
			{
				c = Color.FromArgb(255, c);
			}
			// With the Inverted alpha setting, a color parsed with alpha 0 but any nonzero channel
			// is made opaque; only all-zero channels with alpha 0 stay transparent.
			if (Graphics.HtmlAlphaRepresentation.Value == Graphics.HtmlAlphaRepresentation.HtmlAlphaRepresentations.Inverted)
			{
				if (c.A == 0)
				{
					if (c.B != 0 || c.G != 0 || c.R != 0)
					{
						c = Color.FromArgb(255, c);
					}
				}
			}

			return c;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				if (Res.BrushNoColor.Equals(value))
				{
					return Color.Transparent;
				}
				if (s_htmlTransparent.Equals(value))
				{
					return Color.Transparent;
				}
				return ColorFromString((string)value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public static string ColorToString(Color c)
		{
			// Opaque colors drop the alpha byte, so red gives #FF0000; others keep it in front, so
			// red at alpha 128 gives #80FF0000.
			if (c.A == 255)
			{
				return "#" + (c.ToArgb() & 0xffffff).ToString("X6");
			}
			return "#" + c.ToArgb().ToString("X8");
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (value is Color && destinationType == typeof(string))
			{
				Color c = (Color)value;

				if (c.A == 0)
				{
					return Res.BrushNoColor;
				}
				return ColorToString(c);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
