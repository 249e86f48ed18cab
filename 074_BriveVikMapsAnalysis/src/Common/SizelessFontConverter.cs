using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Shows a SizelessFont as its font name and style (for example "Arial, Bold"); the font is
	/// chosen with SizelessFontEditor, so no text is converted back.
	/// </summary>
	public class SizelessFontConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				SizelessFont font = value as SizelessFont;
				if (font == null)
					return string.Empty;
				string style = font.FontStyle.ToString();
				return style == "Regular" ? font.FontName : font.FontName + ", " + style;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
