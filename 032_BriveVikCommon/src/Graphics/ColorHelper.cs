using System;
using System.Globalization;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Defines methods to turn colors into strings and vice versa.
	/// </summary>
	public static class ColorHelper
	{
		/// <summary>
		/// Converts the string <code>s</code> into a Color.
		/// </summary>
		/// <param name="s">The string must contain a color in hex ARGB format or HTML color format (#RRGGBB).</param>
		/// <returns>A <code>Color</code> instance.</returns>
		public static Color ConvertStringToColor(string s) {
			return Color.FromArgb(ConvertStringToARGB(s));
		}

		/// <summary>
		/// Converts the string <code>s</code> into an integer (ARGB format, that is 0xAARRGGBB).
		/// </summary>
		/// <param name="s">The string must contain a color in hex ARGB format or HTML color format (#RRGGBB).</param>
		/// <returns>An <code>int</code> instance.</returns>
		public static int ConvertStringToARGB(string s) {
            var value = uint.MinValue;
			// Only "#AARRGGBB" (9 chars) or "#RRGGBB" (7 chars) are accepted; s must not be null
			// here.
			if(s.Length == 9 || s.Length == 7) // is a valid format?
			{
				if(s.StartsWith("#")) // do we support the format?
				{
					// remove the #
					s = s.Remove(0, 1);
					// The hex parse is the only validation of the digits; a bad digit falls
					// through to transparent.
					if(uint.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture, out value)) { // fails if it is not a valid number
						// Six digits lack alpha, so full opacity is added; "#FF0000" gives
						// 0xFFFF0000.
						if(s.Length == 6)
							return (int)(value | 0xff000000); // set to opaque if not set if it was in the format #.. and not #AA...
						// Values above 0x7FFFFFFF become negative ints, keeping the same bit
						// pattern.
						return (int)value;
					}
				}
			}

			// by default, the result is considered to be transparent
			return Color.Transparent.ToArgb();
		}

		/// <summary>
		/// Converts the string <code>s</code> into an integer (ARGB format, that is 0xAARRGGBB).
		/// </summary>
		/// <param name="s">The string must contain a color in hex ARGB format or HTML color format (#RRGGBB).</param>
		/// <returns>True, if the string contained an ARGB color, false otherwise.</returns>
		public static bool ConvertStringToARGB(string s, out int argb) {
			// Null is rejected here because the single-argument overload would throw on it.
			argb = Color.Transparent.ToArgb();
			if(s==null) {
				return false;
			}
			argb = ConvertStringToARGB(s);
			// A string that actually encodes the transparent colour is also reported as false,
			// just like an invalid string.
			if(argb == Color.Transparent.ToArgb()) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Converts the Color <code>c</code> to a string. A format suitable for usage on XML documents is returned.
		/// </summary>
		/// <param name="c">The color to convert.</param>
		/// <returns>The ARGB color in hex format.</returns>
		public static string ConvertColorToString(Color c) {
			return ColorRGBTypeConverter.ColorToString(c);
		}

		/// <summary>
		/// Converts the Color <code>c</code> to a string. The format used is HTML color format (#RRGGBB).
		/// </summary>
		/// <param name="c">The color to convert.</param>
		/// <returns>The RGB color in hex format.</returns>
		public static string ConvertColorToRGBString(Color c) {
			// Only red, green and blue are written, so alpha is lost when converting back.
			return ColorTranslator.ToHtml(c);
		}
	}
}
